// Stand-in for NGUI's UICamera, UIDragCamera and UIDraggableCamera (UI kit): the camera that sends NGUI's touch messages, and the parts that drag a camera. The host sends the messages and drives drags, so these hold only their state.
using UnityEngine;

/// <summary>The camera that turns touches into NGUI messages (OnClick, OnPress...).</summary>
public class UICamera : MonoBehaviour
{
}

/// <summary>Passes drags on its collider to a draggable camera while enabled.</summary>
public class UIDragCamera : MonoBehaviour
{
}

/// <summary>A camera moved by drags; scale says on which axes it moves (zero: not at all).</summary>
public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
}
