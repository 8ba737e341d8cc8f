/*
 * Keeps player progress and settings in PlayerData and mirrors them to PlayerPrefs with one key
 * per field, booleans stored as 1 or 0. Start registers the component as the static instance and
 * loads; Save writes every field and flushes.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerData
{
	public int level = 1;
	public int life = 4;
	public int soul = 0;

	public bool ending1=false;
	public bool ending2=false;
	public bool ending3=false;
	public bool ending4=false;

	public float fxVolume=1;
	public bool isVibrate = true;
	public bool isStaticPad = true;
}

public class SecurePrefs : MonoBehaviour
{

	public static float ratio = 1024f;
	private static SecurePrefs instance;

	public PlayerData data;

	/// <summary>
	/// Returns null until a SecurePrefs has run Start; the last one started replaces earlier ones.
	/// </summary>
	public static SecurePrefs GetInstance(){return instance;}
	// Use this for initialization
	void Start ()
	{
		instance = this;
		data = null;
		Load ();
	}

	public void Load ()
	{
		data = new PlayerData ();
		data.level = PlayerPrefs.GetInt ("level", 1);
		data.life = PlayerPrefs.GetInt ("life", 4);
		data.soul = PlayerPrefs.GetInt ("soul", 0);
		// Any stored value other than 1 reads as false; missing keys fall back to the same
		// defaults as PlayerData.
		data.ending1 =  PlayerPrefs.GetInt ("ending1", 0)==1;		
		data.ending2 =  PlayerPrefs.GetInt ("ending2", 0)==1;		
		data.ending3 =  PlayerPrefs.GetInt ("ending3", 0)==1;		
		data.ending4 =  PlayerPrefs.GetInt ("ending4", 0)==1;
		data.fxVolume =  PlayerPrefs.GetFloat ("fxVolume", 1);
		data.isVibrate =  PlayerPrefs.GetInt ("isVibrate", 1)==1;
		data.isStaticPad =  PlayerPrefs.GetInt ("isStaticPad", 1)==1;
	}

	public void Reset ()
	{
		// DeathCount is written straight to PlayerPrefs, as PlayerData has no field for it.
		PlayerPrefs.SetInt ("DeathCount", 0);
		// Endings and settings are kept; only level, life and soul return to their defaults before
		// saving.
		data.level = 1;
		data.life = 4;
		data.soul = 0;
		
		Save ();
	}

	public void Save ()
	{
		PlayerPrefs.SetInt ("level", data.level);
		PlayerPrefs.SetInt ("life", data.life);
		PlayerPrefs.SetInt ("soul", data.soul);
		PlayerPrefs.SetInt ("ending1", data.ending1?1:0);
		PlayerPrefs.SetInt ("ending2", data.ending2?1:0);
		PlayerPrefs.SetInt ("ending3", data.ending3?1:0);
		PlayerPrefs.SetInt ("ending4", data.ending4?1:0);
		PlayerPrefs.SetFloat ("fxVolume", data.fxVolume);
		PlayerPrefs.SetInt ("isVibrate", data.isVibrate?1:0);
		PlayerPrefs.SetInt ("isStaticPad", data.isStaticPad?1:0);

		PlayerPrefs.Save ();
	}
}
