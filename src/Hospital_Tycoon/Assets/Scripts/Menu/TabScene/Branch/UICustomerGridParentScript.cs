/*
 * References to a customer grid cell's background, icon and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICustomerGridParentScript : MonoBehaviour
{
    public Image imageParent;
    public Image customerIcon;
    public Button customerBtn;
}
