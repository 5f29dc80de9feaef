/*
 * Handles the back key on the top screen by closing the first open overlay, checked in the order
 * settings, collection, continue menu; when none is open it loads the title scene.
 */
using UnityEngine;

namespace App.UI.Top
{
public class TopReceiverBackKeyPress : ReceiverBackKeyPress
{
	[SerializeField]
	private PanelSettings panelSettings;
	
	[SerializeField]
	private PanelCollection panelCollection;
	
	[SerializeField]
	private MenuContinueController menuController;
	
	[SerializeField]
	private ScreenCover screenCover;

	public override void Press()
	{
		if(panelSettings.IsShow) {
			panelSettings.OnTapClose();
		} else if(panelCollection.IsShow) {
			panelCollection.OnTapCloseButton();
		} else if(menuController.IsShow) {
			menuController.Hide();
			screenCover.OnTapView();
		} else{
			SceneConector.Instance.LoadScene(SceneConector.Scenes.Title);
		}
	}
}
}
