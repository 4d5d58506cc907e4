// Working replacement for Unity Starter Assets: the player's input values (move follows the Horizontal/Vertical axes,
// look the mouse's Mouse X/Mouse Y while the cursor is locked; mouse up looks up).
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
            if (cursorInputForLook) look = new Vector2(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y"));
        }
    }
}
