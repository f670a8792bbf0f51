using UnityEngine;

[System.Serializable]
public class Gun {

	public string Name;
	public string Desc;

	public float FireCooldown;

	// Projectile is cloned to spawn a bullet.
	public Transform Projectile;

	// This many meters per second
	public float MuzzleSpeed;

	// How long the projectile exists before deletion from the world.
	// (in seconds).
	public float Range;

	// How many shots a mag can fit.
	public int Ammo;

	/// <summary>
	/// Rounds left in the current mag. It is hidden from the inspector and set to Ammo by Reload.
	/// </summary>
	[HideInInspector]
	public int loadedAmmo;

	// Minimum time between successive bullets.
	// (weapon cycling time)
	public float RefireDelay;

	// Reloading takes this many seconds.
	public float ReloadTime;

	// Force applied to player when this gun is fired.
	// 	In newtons.	(kg * m/s^2)
	public float Kickback;

	// Over what time perios should the kickback force exist?
	// In seconds.
	public float Kicktime;

	// Will the trigger continue to pop out bullets without pausing for 
	// CoolDownTime.    True or false.  
	// (Mechanical limitations like shotguns break the rule).
	public bool Automatic;


	//faster method would be to reference, but requires that all muzzle flash
	//	prefabs be linked in every gun
	public Transform MuzzleFlashPrefab;

	
	/// <summary>
	/// Zero or below counts as empty, so a count that drops past zero still reads empty.
	/// </summary>
	public bool isEmpty() {
		return (loadedAmmo <= 0);
	}

	/// <summary>
	/// Only an exact match with Ammo counts as full.
	/// </summary>
	public bool isFull() {
		return loadedAmmo == Ammo;
	}

	public void Reload() {
		loadedAmmo = Ammo;
	}



}
