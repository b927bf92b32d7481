/*
 * Base class for scene controllers; Init runs the subclass's static translation setup.
 */
using UnityEngine;

public abstract class SceneController : MonoBehaviour
{
	public abstract void InitStaticI18N();
	
	public virtual void Init()
	{
		InitStaticI18N();
	}
}
