/*
 * Fills one cell of the collection grid with a gear or monster entry, a black silhouette for one
 * not yet owned, or a hidden placeholder, and folds its description area open or shut. Awake loads
 * the placeholder sprite that Clear uses. SetEquipment and SetMonster reset the icon tint to white
 * because SetNotHave tints it black.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Database.Entities;

namespace App.UI.Top
{
public class PanelCollectionGridItem : MonoBehaviour
{
	public Image Icon;
	public GameObject DescriptionArea;
	public Text LabelName;

	private Sprite dummySprite;
	
	private void Awake()
	{
		dummySprite = Resources.Load<Sprite>("Sprites/dummy");
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	/// <summary>
	/// Starts true, so the first ToggleDescription collapses the area; only the tween completion
	/// callbacks flip it, so a second tap before a tween ends repeats the same direction.
	/// </summary>
	private bool shownDescription = true;
	
	public void Clear()
	{
		Icon.sprite = dummySprite;
		LabelName.text = "不明";
		gameObject.SetActive(false);
	}

	public void SetEquipment(Equipment equipment)
	{
		Icon.sprite = equipment.Icon();
		Icon.color = Color.white;
		// A weapon shows its ATK and every other kind shows its DEF, e.g. "Sword\nATK:12".
		LabelName.text = string.Format("{0}\n{1}", equipment.Name, (equipment.Type == Equipment.Kind.Weapon) ? "ATK:" + equipment.ATK : "DEF:" + equipment.DEF);
	}
	
	public void SetMonster(Monster monster)
	{
		Icon.sprite = monster.Icon();
		Icon.color = Color.white;
		LabelName.text = string.Format("{0}\n{1}", monster.Name, monster.IsBoss ? "Boss" : "Normal");
	}
	
	public void SetNotHave(Sprite icon)
	{
		Icon.sprite = icon;
		Icon.color = Color.black;
		LabelName.text = "不明\n---";
	}
	
	public void ToggleDescription()
	{
		if (shownDescription) {
		ITweenAdapter.Instance.Run(
			ITweenAdapter.RunType.ScaleTo, 
			DescriptionArea, 
			iTween.Hash(
				"time", 0.3f,
				"y", 0
			), 
			(GameObject go) => shownDescription = false
		);
		} else {
			ITweenAdapter.Instance.Run(
			ITweenAdapter.RunType.ScaleTo, 
			DescriptionArea, 
			iTween.Hash(
				"time", 0.3f,
				"y", 1
			), 
			(GameObject go) => shownDescription = true
		);
		}
	}
}
}
