// Working replacement for Unity Starter Assets: the player's input values (move follows the Horizontal/Vertical axes).
using UnityEngine;

namespace StarterAssets
{
    public class StarterAssetsInputs : MonoBehaviour
    {
        public Vector2 move;
        public Vector2 look;
        public bool jump;
        public bool sprint;
        public bool analogMovement;
        public bool cursorLocked = true;
        public bool cursorInputForLook = true;

        void Update()
        {
            move = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }
    }
}
