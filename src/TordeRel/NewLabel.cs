/*
 * Shows a one-time "new" label on a button, tracked in PlayerPrefs under a key built from the
 * parent's name. An already seen label destroys itself on Awake. Otherwise it subscribes to the
 * nearest ancestor SpriteButton, and when the button is pressed it records the key and destroys
 * itself.
 */
using UnityEngine;
namespace TordeRel
{
  public class NewLabel : MonoBehaviour
  {
    /// <summary>
    /// Labels whose parents share a name also share one seen flag.
    /// </summary>
    private string id { get { return "NewLabel_" + transform.parent.name; } }

    private SpriteButton button;

    void Awake()
    {
      int seen = PlayerPrefs.GetInt(id, 0);
      if (seen > 0)
      {
        Destroy(gameObject);
      }
      else
      {
        button = ObsoleteGameObjectHelper.FindFirstInAncestors<SpriteButton>(gameObject);
        if (button != null)
        {
          button.OnPressed += OnButtonPressed;
        }
        else
        {
          Debug.LogWarning("No Button found!", this);
        }
      }
    }

    void OnDestroy()
    {
      if (button != null)
      {
        button.OnPressed -= OnButtonPressed;
      }
    }

    void OnButtonPressed()
    {
      PlayerPrefs.SetInt(id, 1);
      Destroy(gameObject);
    }
  }
}
