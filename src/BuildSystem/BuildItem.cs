using UnityEngine;

namespace BuildSystem
{
    [CreateAssetMenu(fileName = "Build Item", menuName = "IxraTro Studio/Build Item")]
    public class BuildItem : ScriptableObject
    {
        [Header("MANDATORY : Item ID")]
        public string itemID;

        [Header("Item Name")]
        public string itemNameEn;
        public string itemNameId;
        public Color itemNameTextColor = Color.white;

        [Header("UI")]
        public Sprite UiPicture;

        [Header("Prefab")]
        public GameObject Prefab;

        [Header("Placement")]
        public bool isWallObject;
        public bool isCeilingObject;
    }
}
