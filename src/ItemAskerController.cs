/*
 * A base component with an item-asking State enum, a no-op onSearchStarted callback and empty
 * virtual AskForItem and Clear for subclasses to fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemAskerController : MonoBehaviour
{
	public enum State
	{
		Inactive,
		GetAttention,
		AskForItem,
		SearchStarted,
	}

    protected const string SORTING_LAYER_OVERLAY = "Overlay";

    public System.Action onSearchStarted = delegate {  };

	public virtual void AskForItem( HiddenObjectItem item )
    {
       
    }

	public virtual void Clear()
    {
        
	}
}
