// Working replacement for the PedestrianSystem package: its manager component (the scripts only hold references to it).
using UnityEngine;

namespace PedestrianSystem
{
    public class PedestrianSystemManager : MonoBehaviour
    {
    }
}
