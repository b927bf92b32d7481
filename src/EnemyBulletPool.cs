using UnityEngine;
using System.Collections;
using BulletMLLib;
using Fenrirex.BulletML;

public class EnemyBulletPool : MonoBehaviour {

 
    // Use this for initialization
    void Start () {
        //subscribe to the BulletManagerScript events.
        //Be sure to initialize the manager before this class, or unsubscribe
        //from the default BulletML handler
        BulletManagerScript manager = FindObjectOfType<BulletManagerScript>();
        if (manager != null)
        {
            manager.OnBulletSpawned += OnBulletSpawned;
            manager.OnBulletDestroyed += OnBulletDestroyed;    
        }
        
    }


	/// <summary>
	/// This function is called by the BulletManager as soon
	/// as it is supposed to instanciate a GameObject representing a bullet in the screen.
	/// It is supposed to associate the bullet and a gameObject
	/// </summary>
	/// <param name="bullet">The freshly created bullet</param>
	/// <param name="bulletName">The name of the bullet as defined in the BulletML pattern</param>
	/// <returns>Fenrirex.BulletML.BulletScript, A component attached to a gameobject wrapping the bullet</returns>
	/// <exception cref="System.Exception">Thrown when the bulletName wasn't registered inside the bulletbank</exception>
	private BulletScript OnBulletSpawned(BulletObject bullet, string bulletName)
	{
		//get the Bullet's Manager
		BulletManagerScript bulletManager = bullet.MyBulletManager as BulletManagerScript;
		//get the prefab from the bank
		BulletBankEntry bankEntryForThisBullet = bulletManager.GetBulletPrefabFromBank(bulletName);

        GameObject theBulletGameObject = bankEntryForThisBullet.prefab.Spawn();

      
	
		//setup the transform
		theBulletGameObject.transform.position = (Vector3)bullet.position;
	
		
		//gets the Fenrirex.BulletML.BulletScript component. If it doesn't exist, create one
		BulletScript theBulletScript = theBulletGameObject.GetComponent<BulletScript>();
		if (theBulletScript == null) {
			theBulletScript = theBulletGameObject.AddComponent<BulletScript>();
			theBulletScript.autoRotation =false ;
		}
	
		if (bankEntryForThisBullet.TimeToLiveInSeconds > 0) {
			StartCoroutine(DestroyAfterTimeOut(bullet, bankEntryForThisBullet.TimeToLiveInSeconds));
		}
	
		theBulletScript.DestroyWhenOutOfScreen = bankEntryForThisBullet.DestroyWhenOutOfScreen;
	
		//send back the Fenrirex.BulletML.BulletScript component
		return theBulletScript;
	}


	/// <summary>
	/// This is called by the BulletManager as soon as a bullet is dead
	/// The GameObject associated with the bullet is returned to the pool here
	/// </summary>
	/// <param name="deadBullet">The dead bullet</param>
	private void OnBulletDestroyed(Bullet deadBullet)
	{
        if (deadBullet is BulletObject)
        {
            var theBullet = (BulletObject)deadBullet;
            theBullet.Parent.Recycle();
        }
        else
        {
            // this is not an instance of BulletObject
            deadBullet = null;
        }
	}


	private IEnumerator DestroyAfterTimeOut(BulletObject bullet, float duration) {
		//wait for X seconds
		yield return new WaitForSeconds(duration);
		//if the bullet isn't already dead and its pooled object wasn't taken by another bullet
        if (bullet.Parent.activeSelf && bullet.Parent.GetComponent<BulletScript>().Bullet == bullet)
        {
            bullet.Parent.Recycle();
        }
	}
}
