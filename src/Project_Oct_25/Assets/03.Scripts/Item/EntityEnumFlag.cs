using UnityEngine;

public class EntityEnumFlag : MonoBehaviour
{
    public EntityEnum EntityEnum;
}
