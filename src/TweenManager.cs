/*
 * Starts and skips animations on a hierarchy of objects. OnActiveAll enables this object's
 * position tweens, scale tweens and labels, then plays particle systems on every descendant.
 * OnActiveTweenAll walks the descendants and runs OnActiveAll on each TweenManager it finds. The
 * static TweenSkipAll sets the first position and scale tween of every descendant to zero
 * duration. Each walk handles a child's subtree before the child itself, and none of them touches
 * the starting object.
 */
using UnityEngine;

public class TweenManager : MonoBehaviour 
{
	public TweenManager(){}

	public void OnActiveAll()
	{
		this.OnActivePosition();
		this.OnActiveScale();
		this.OnActiveLabel();
		this.OnActiveParticleAllPlay();
	}
	
	public void OnActivePosition()
	{
		// Only components on this object are enabled here; children are reached through
		// OnActiveTweenAll.
		TweenPosition[] tp = this.GetComponents<TweenPosition>();
		if(tp == null)
		{
			return;
		}
		for(int i = 0; i < tp.Length; ++i)
		{
			if(tp[i] == null)
			{
				continue;
			}
			tp[i].enabled = true;
		}
	}

	public void OnActiveScale()
	{
		TweenScale[] tp = this.GetComponents<TweenScale>();
		if(tp == null)
		{
			return;
		}
		for(int i = 0; i < tp.Length; ++i)
		{
			if(tp[i] == null)
			{
				continue;
			}
			tp[i].enabled = true;
		}
	}
	
	public void OnActiveLabel()
	{
		UILabel[] label = this.GetComponents<UILabel>();
		if( label == null)
		{
			return;
		}
		for(int i = 0; i < label.Length; ++i)
		{
			if( label[i] == null )
			{
				continue;
			}
			label[i].enabled = true;
		}
	}


	public void OnActiveParticleAllPlay()
	{
		OnActiveParticleAllPlayRoop(this.gameObject);
	}

	/// <summary>
	/// Recursion covers grandchildren before the child is played, so particles deeper in the tree
	/// start first.
	/// </summary>
	public void OnActiveParticleAllPlayRoop(GameObject gameObject)
	{
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform t = gameObject.transform.GetChild(i);
			if(t != null)
			{
				OnActiveParticleAllPlayRoop(t.gameObject);

				if(t.GetComponent<ParticleSystem>() != null)
				{
					t.GetComponent<ParticleSystem>().Play();
				}
			}
		}
	}

	public void OnActiveTweenAll()
	{
		OnActiveTweenAllRoop(this.gameObject);
		
	}
	
	public void OnActiveTweenAllRoop(GameObject gameObject)
	{
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform t = gameObject.transform.GetChild(i);
			if(t != null)
			{
				OnActiveTweenAllRoop(t.gameObject);
				
				// A TweenManager that is itself nested under another is reached only through this
				// walk, not through its own OnActiveTweenAll.
				TweenManager tweenManager = t.GetComponent<TweenManager>();
				if(tweenManager != null)
				{
					tweenManager.OnActiveAll();
				}
			}
		}
	}

	public static void TweenSkipAll(GameObject gameObject)
	{
		TweenSkipAllRoop(gameObject);
	}

	public static void TweenSkipAllRoop(GameObject gameObject)
	{
		for(int i = 0; i < gameObject.transform.childCount; ++i)
		{
			Transform t = gameObject.transform.GetChild(i);
			if(t != null)
			{
				TweenSkipAllRoop(t.gameObject);
				// Skipping works by setting duration to 0, so a running tween finishes on its next
				// update.
				PositionSkip(t);
				ScaleSkip(t);
			}
		}
	}
	
	public static void ScaleSkip(Transform transform)
	{
		if(transform == null)
		{
			return;
		}
		// GetComponent returns only the first TweenScale, so any further ones on the same object
		// keep their duration.
		TweenScale tween = transform.GetComponent<TweenScale>() as TweenScale;
		if(tween == null)
		{
			return;
		}
		tween.duration = 0;
	}
	
	public static void PositionSkip(Transform transform)
	{
		if(transform == null)
		{
			return;
		}
		TweenPosition tween = transform.GetComponent<TweenPosition>() as TweenPosition;
		if(tween == null)
		{
			return;
		}
		tween.duration = 0;
	}
}
