/*
 * A scene target that accepts dropped items. It asks the resolver for a result and applies the
 * item and self transformations and special actions. It then reports a solved or failed state to
 * GameLogic.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractableBehaviour : MonoBehaviour, IDropHandler
{
    public InteractableProperty Properties;
    public ItemProperty UseableProperties;

    public bool IsSolved = false;

    private GameLogic gameLogic;

    // Start is called before the first frame update
    void Start()
    {
        gameLogic = FindObjectOfType<GameLogic>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        // Only objects tagged Item are resolved; other drops are ignored.
        if (eventData.pointerDrag.CompareTag("Item"))
        {
            var item = eventData.pointerDrag.GetComponent<ItemBehaviour>();
            var result = gameLogic.InteractionResolver.Resolve(this, item);

            result.ItemTransformation.MatchUnsafe(item.Transform, () => { });
            // Set before this object's own transformation so that the replacement copies the
            // solved flag.
            IsSolved |= result.State == InteractionResolver.ResultState.Solved;
            result.InteractableTransformation.MatchUnsafe(Transform, () => { });
            result.SpecialAction();

            result.State.Match(
                () =>
                {
                },
                () =>
                {
                    gameLogic.CheckSolution();
                },
                () => { gameLogic.Fail(); }
            );
        }
    }

    /// <summary>
    /// A null transformation just destroys this object; otherwise the new instance joins the same
    /// parent and inherits IsSolved.
    /// </summary>
    public void Transform(GameObject transformation)
    {
        if (transformation != null)
        {
            var t = Instantiate(transformation);
            t.transform.SetParent(this.transform.parent);

            var behaviour = t.GetComponent<InteractableBehaviour>();
            behaviour.IsSolved = this.IsSolved;
        }

        Destroy(gameObject);
    }
}
