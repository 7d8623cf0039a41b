/*
 * Exposes the item's icon and name through properties that never return null: when Icon or Name is
 * unassigned, a placeholder component on a static GameObject is returned instead.
 */
using GameLogic.Load;
using UnityEngine;
using UnityEngine.UI;

public class TagItem : MonoBehaviour
{
  public Image Icon;

  public Text Name;

  /// <summary>
  /// These placeholders are shared by every TagItem and created on first need, so text or sprites
  /// set through one unassigned item are seen by all others reading the fallback.
  /// </summary>
  public static GameObject statictext;
  public static GameObject staticimage;

  public Image f_imageIcon
  {
    get
    {
      if (Icon != null)
      {
        return Icon;
      }
      else
      {
        if (staticimage == null)
        {
          staticimage = new GameObject("staticimage");
        }
        Image result = staticimage.GetComponent<Image>();
        if (result == null)
        {
          result = staticimage.AddComponent<Image>();
          // The placeholder is not a raycast target, so it takes no pointer events.
          result.raycastTarget = false;
        }
        
        return result;
      }
    }
  }

  public Text f_textName
  {
    get
    {
      if (Name != null)
      {
        return Name;
      }
      else
      {
        if (statictext == null)
		    {
		      statictext = new GameObject("statictext");
	      }
		    Text result = statictext.GetComponent<Text>();
		    if (result == null)
		    {
			    result = statictext.AddComponent<Text>();
			    result.raycastTarget = false;
		    }

		    return result;
	  }
    }
  }

}
