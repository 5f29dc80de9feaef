/*
 * Sets up user data in Awake, before any Start in the scene runs, then in Start refills HP to
 * MaxHP and saves whenever HP is zero or below.
 */
using UnityEngine;
using App.Model.Data;

namespace App.UI.Top
{
public class UserController : MonoBehaviour
{
	void Awake () {
		UserDataManager.GetInstance().Setup();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		UserDataManager user = UserDataManager.GetInstance();
		// HPが0以下だと遊べないので、その場合は回復して帰す（0以下は本来ないはずだが想定漏れで異常がありそうなため）
		if(user.HP <= 0) {
			user.HP = user.MaxHP;
			user.Sync();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}

}
