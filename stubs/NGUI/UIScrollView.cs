// Stand-in for NGUI's UIScrollView, UIDragScrollView and SpringPanel (UI kit): the dragging parts of a scrolled panel. Dragging is input that the host drives, so these only hold their enabled state.
using UnityEngine;

/// <summary>Lets a panel's contents be dragged while enabled.</summary>
public class UIScrollView : MonoBehaviour
{
}

/// <summary>Passes drags on the object it sits on to a scroll view while enabled.</summary>
public class UIDragScrollView : MonoBehaviour
{
}

/// <summary>The spring that eases a dragged panel into place; the game only finds, disables and removes it.</summary>
public class SpringPanel : MonoBehaviour
{
}
