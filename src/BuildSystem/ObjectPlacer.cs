using UnityEngine;

namespace BuildSystem
{
    // Sits on the player's camera object beside PlayerScript: places the held object where the player aims.
    public class ObjectPlacer : MonoBehaviour
    {
        [Header("Placement (0 = the PlayerScript raycast values)")]
        public LayerMask placeableLayers;
        public float placeDistance;

        [Header("Ghost")]
        [Tooltip("Preview shown where the held object would go; a PlaceObjCollisionDetector on it blocks placing while it overlaps something")]
        public GameObject ghostObject;

        [HideInInspector]
        public bool isGhostColliding;

        private PlayerScript _playerScript;
        private BuildItem _itemToPlace;
        private GameObject _objectToPlace;
        private bool _isPlacing;

        private PlayerScript PlayerScript
        {
            get
            {
                if (_playerScript == null)
                    _playerScript = GetComponent<PlayerScript>();
                return _playerScript;
            }
        }

        private void Awake()
        {
            if (ghostObject != null)
            {
                var detector = ghostObject.GetComponent<PlaceObjCollisionDetector>();
                if (detector != null && detector.objPlacer == null)
                    detector.objPlacer = this;
                ghostObject.SetActive(false);
            }
        }

        private void Update()
        {
            if (!_isPlacing || ghostObject == null)
                return;

            if (GetPlacePose(out Vector3 position, out Quaternion rotation))
            {
                ghostObject.SetActive(true);
                ghostObject.transform.position = position;
                ghostObject.transform.rotation = rotation;
            }
            else
            {
                HideGhost();
            }
        }

        public void SetObjectToPlace(BuildItem item, GameObject obj)
        {
            _itemToPlace = item;
            _objectToPlace = obj;
        }

        public void Toggle(bool isOn)
        {
            _isPlacing = isOn;
            if (!isOn)
                HideGhost();
        }

        public void PlaceGhostObject()
        {
            if (!enabled || !_isPlacing || _objectToPlace == null || isGhostColliding)
                return;

            if (!GetPlacePose(out Vector3 position, out Quaternion rotation))
                return;

            GameObject placedObj = _objectToPlace;

            EntityEnumFlag entityEnum = placedObj.GetComponent<EntityEnumFlag>();
            if (entityEnum != null && entityEnum.EntityEnum.HasFlag(EntityEnum.NoSave))
                placedObj.transform.SetParent(null);
            else
                placedObj.transform.SetParent(SceneInstance<GameManager>.Instance.pickableItemsParent);

            placedObj.transform.position = position;
            placedObj.transform.rotation = rotation;

            bool isKinematicAfterPlace = _itemToPlace != null && (_itemToPlace.isWallObject || _itemToPlace.isCeilingObject);
            _objectToPlace = null;
            _itemToPlace = null;

            PlayerScript.PlaceObject(placedObj, isKinematicAfterPlace);
        }

        private bool GetPlacePose(out Vector3 position, out Quaternion rotation)
        {
            position = Vector3.zero;
            rotation = Quaternion.identity;

            int layers = placeableLayers;
            if (layers == 0)
                layers = PlayerScript.raycastLayers;
            float distance = placeDistance > 0f ? placeDistance : PlayerScript.raycastDist;

            if (!Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out RaycastHit hit, distance, layers))
                return false;

            position = hit.point;
            if (_itemToPlace != null && _itemToPlace.isWallObject && hit.normal != Vector3.zero)
                rotation = Quaternion.LookRotation(hit.normal);
            else
                rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
            return true;
        }

        private void HideGhost()
        {
            isGhostColliding = false;
            if (ghostObject != null)
                ghostObject.SetActive(false);
        }
    }
}
