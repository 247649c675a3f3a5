/*
 * Decides what a drop does. Every rule whose item and interactable flags are all present on the
 * dragged item and the target applies, and their effects merge into one Result. Any failing rule
 * makes the result Fail with only the item transformation; otherwise it is Solved if any rule
 * solves, else Continue. The special actions of all applicable rules run from one closure, and no
 * match yields the shared Ignore result.
 */
using LanguageExt;
using LanguageExt.UnsafeValueAccess;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static LanguageExt.Prelude;

public class InteractionResolver
{
    public enum ResultState
    {
        Continue,
        Solved,
        Fail
    }

    [Serializable]
    public struct Rule
    {
        public ItemProperty ItemProperties;

        /// <summary>
        /// When set with a null object, marks a rule that removes the item without a replacement.
        /// </summary>
        public bool HasItemTransformation;
        public GameObject ItemTransformation;

        public InteractableProperty InteractableProperties;

        public bool HasInteractableTransformation;
        public GameObject InteractableTransformation;

        public UnityEvent SpecialAction;

        public bool IsSolved;
        public bool IsFailed;
    }

    public class Result
    {
        internal Result(
            ResultState state
        ) : this(state, None, None, () => { })
        {
        }

        internal Result(
            ResultState state,
            OptionUnsafe<GameObject> itemTransformation,
            OptionUnsafe<GameObject> interactableTransformation,
            Action specialAction
        )
        {
            State = state;
            ItemTransformation = itemTransformation;
            InteractableTransformation = interactableTransformation;
            SpecialAction = specialAction;
        }

        public ResultState State { get; }
        public OptionUnsafe<GameObject> ItemTransformation { get; }
        public OptionUnsafe<GameObject> InteractableTransformation { get; }
        public Action SpecialAction { get; }
        /// <summary>
        /// Continue with no transformations and a no-op action.
        /// </summary>
        public static Result Ignore { get; } = new Result(ResultState.Continue);
    }


    private readonly GameLogic gameLogic;

    public InteractionResolver(GameLogic gameLogic)
    {
        this.gameLogic = gameLogic;
    }

    /// <summary>
    /// Read on each call, so edits to GameLogic.Rules take effect at the next drop.
    /// </summary>
    private Rule[] Rules => gameLogic.Rules;

    private bool IsRuleApplicable(Rule rule, ItemProperty itemProperties, InteractableProperty interactableProperties)
    {
        // A rule matches when its flags are a subset: rule Fluid|Container matches an item with
        // Fluid|Container|Food, and a rule with no flags matches anything.
        var itemMatches = (itemProperties & rule.ItemProperties) == rule.ItemProperties;
        var interactableMatches = (interactableProperties & rule.InteractableProperties) == rule.InteractableProperties;

        return itemMatches && interactableMatches;
    }


    public Result Resolve(InteractableBehaviour interactable, ItemBehaviour item)
    {
        var applicableRules = Rules
            .Where(o => IsRuleApplicable(o, item.properties, interactable.Properties))
            .ToList();

        if (!applicableRules.Any())
        {
            return Result.Ignore;
        }


        var itemTransformation = GetTransformation(
            applicableRules.Select(o => (o.HasItemTransformation, o.ItemTransformation))
        );

        // Failure wins over solving, and the interactable transformation is then not computed.
        if (applicableRules.Any(o => o.IsFailed))
        {
            return new Result(ResultState.Fail, itemTransformation, None, () =>
                {
                    foreach (var method in applicableRules.Select(o => o.SpecialAction))
                    {
                        method.Invoke();
                    }
                });
        }


        var interactableTransformation = GetTransformation(
            applicableRules.Select(o => (o.HasInteractableTransformation, o.InteractableTransformation))
        );

        return new Result(
            applicableRules.Any(o => o.IsSolved)
                ? ResultState.Solved
                : ResultState.Continue,
            itemTransformation,
            interactableTransformation,
            () =>
            {
                foreach (var method in applicableRules.Select(o => o.SpecialAction))
                {
                    method.Invoke();
                }
            }
        );
    }

    private OptionUnsafe<GameObject> GetTransformation(
        IEnumerable<(bool hasTransformation, GameObject transformation)> transformations)
    {
        // At most one applicable rule may give a non-null transformation; Single throws if two do.
        var validTransformations = transformations.Where(o => o.hasTransformation && o.transformation != null);
        if (validTransformations.Any())
        {
            return validTransformations.Single().transformation;
        }

        // Some(null) tells the behaviour's Transform to destroy without a replacement; None leaves
        // the object alone.
        if (transformations.Where(o => o.hasTransformation && o.transformation == null).Any())
        {
            return SomeUnsafe((GameObject) null);
        }

        return None;
    }
}
