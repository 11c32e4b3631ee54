using UnityEngine;

[CreateAssetMenu(fileName = "New Item", menuName = "Item")]
public class Item : ScriptableObject
{
  /// <summary>
  /// Hides the inherited Object.name; setting this never renames the asset.
  /// </summary>
  new public string name;
  
  public virtual void  Activate()
  {
    // this method is meant to be overridden
  }


}
