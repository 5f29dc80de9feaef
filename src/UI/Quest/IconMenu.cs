/*
 * Swaps the menu icon between its original sprite and iconBack depending on whether the screen
 * cover has a callback set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.Quest
{
  [RequireComponent(typeof(Image))]
  public class IconMenu : MonoBehaviour
  {
    [SerializeField]
    private Sprite iconBack;
    private Sprite iconFront;
    private Image icon;

    [SerializeField]
    private ScreenCover cover;

    void Awake()
    {
      icon = gameObject.GetComponent<Image>();
      // The sprite assigned in the editor becomes the front face that Reset and ToggleIcon return
      // to.
      iconFront = icon.sprite;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    public void ToggleIcon()
    {
      if(cover.IsSetCallback()) {
        icon.sprite = iconFront;
      } else {
        icon.sprite = iconBack;
      }
    }

    public void Reset()
    {
      icon.sprite = iconFront;
    }
  }
}
