/*
 * Sends this selector's batch number through a static event to listening gallery panels.
 */
using UnityEngine;

public class VNGallerySelectorScript : MonoBehaviour
{

    [SerializeField] public int batchNo;
    public static BELRENEXAction clickAction;

    public void OnSelectorClicked()
    {
        clickAction(new object[] { batchNo });
    }
}
