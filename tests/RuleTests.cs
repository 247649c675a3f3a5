/*
 * Tests the interaction resolver and the GetRandom extension directly. Resolve starts a fire round
 * and swaps in the given rules, each with a fresh empty special action so no special interaction
 * runs. It then resolves the named toolbar item against the campfire, whose flags are Burning and
 * Hot.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class RuleTests
{
    private static InteractionResolver.Result Resolve(string item, params InteractionResolver.Rule[] rules)
    {
        var logic = GameTests.Play(1);
        logic.Rules = rules.Select(r => r with { SpecialAction = new UnityEvent() }).ToArray();
        return logic.InteractionResolver.Resolve(Program.Find<InteractableBehaviour>("Campfire"), Program.Find<ItemBehaviour>(item));
    }

    [Fact]
    public void RuleAppliesOnlyWhenItemAndThingHoldAllItsFlags()
    {
        var rule = new InteractionResolver.Rule
        {
            ItemProperties = ItemProperty.Fluid | ItemProperty.Extinguishing,
            InteractableProperties = InteractableProperty.Burning | InteractableProperty.Hot,
            IsSolved = true
        };
        // Water holds Fluid and Extinguishing, and the campfire holds both of its flags, so the
        // rule solves. Coffee lacks Extinguishing, and the campfire is not a Person, so both of
        // those give the shared Ignore result.
        Assert.Equal(InteractionResolver.ResultState.Solved, Resolve("Water", rule).State);
        Assert.Same(InteractionResolver.Result.Ignore, Resolve("Coffee", rule));
        Assert.Same(InteractionResolver.Result.Ignore,
            Resolve("Water", rule with { InteractableProperties = InteractableProperty.Burning | InteractableProperty.Person }));
    }

    [Fact]
    public void FailingRuleWinsAndOnlyTheItemTransforms()
    {
        var cup = new GameObject("Cup");
        var smoke = new GameObject("Smoke");
        // Neither rule asks for any flag, so both apply to water on the campfire; the failing rule
        // sets the state, and only the item transformation comes through.
        var result = Resolve("Water",
            new InteractionResolver.Rule { IsSolved = true, HasInteractableTransformation = true, InteractableTransformation = smoke },
            new InteractionResolver.Rule { IsFailed = true, HasItemTransformation = true, ItemTransformation = cup });
        Assert.Equal(InteractionResolver.ResultState.Fail, result.State);
        Assert.Same(cup, result.ItemTransformation.IfNoneUnsafe((GameObject) null));
        Assert.True(result.InteractableTransformation.IsNone);
    }

    [Fact]
    public void TwoRulesNamingAPrefabThrow()
    {
        var rule = new InteractionResolver.Rule { HasItemTransformation = true, ItemTransformation = new GameObject("Cup") };
        // Giving the same rule twice names the item prefab twice, and the resolver rejects that
        // with InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => Resolve("Water", rule, rule));
    }

    [Fact]
    public void GetRandomPicksWithoutRepeatsWithinTheArray()
    {
        var values = new[] { 1, 2, 3, 4, 5 };
        // Five picks from five give every value once, and six throws once ToList enumerates. With
        // the second argument true, twelve picks are allowed and all five values appear among
        // them.
        Assert.Equal(values, values.GetRandom(5).OrderBy(v => v));
        Assert.Throws<ArgumentOutOfRangeException>(() => values.GetRandom(6).ToList());
        var overPicked = values.GetRandom(12, true).ToList();
        Assert.Equal(12, overPicked.Count);
        Assert.All(values, v => Assert.Contains(v, overPicked));
    }
}
