/*
 * Base screen view whose Show and Hide complete instantly by raising onShown and onHidden.
 * Animated subclasses override them and call the base methods when done.
 */
using System;
using strange.extensions.mediation.impl;

public class UIScreenView : View
{
    public event Action onShown = () => { };
    public event Action onHidden = () => { };

    public virtual void Show() => onShown();

    public virtual void Hide() => onHidden();

    public virtual void CancelCurrentTransition() { }
}
