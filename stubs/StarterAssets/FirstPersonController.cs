// Working replacement for Unity Starter Assets: the first-person controller (walks the player by its inputs through the
// CharacterController; the look input turns the body and pitches the camera target).
using System;
using System.Reflection;
using UnityEngine;

namespace StarterAssets
{
    [RequireComponent(typeof(CharacterController))]
    public class FirstPersonController : MonoBehaviour
    {
        public float MoveSpeed = 4.0f;
        public float SprintSpeed = 6.0f;
        public float RotationSpeed = 1.0f;
        public float JumpHeight = 1.2f;
        public bool IsCrouching;
        public GameObject CinemachineCameraTarget;
        public float TopClamp = 90f;
        public float BottomClamp = -90f;

        // The game's own addition: the rotation speed follows the camera sensitivity kept by its OfflineDataManager (game assembly).
        public void SetRotationSpeedBasedOnSave()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType("OfflineDataManager");
                if (type == null) continue;
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                object instance = type.GetProperty("Instance", flags)?.GetValue(null) ?? type.GetField("Instance", flags)?.GetValue(null);
                if (instance != null && type.GetField("camSensitivity")?.GetValue(instance) is float sensitivity) RotationSpeed = sensitivity;
                return;
            }
        }

        /// <summary>
        /// This moves on the ground plane only, at MoveSpeed or SprintSpeed at once. The Starter
        /// Assets controller also applies gravity, jumping, a grounded check and speed smoothing,
        /// so JumpHeight, jump and analogMovement change nothing here.
        /// </summary>
        void Update()
        {
            var input = GetComponent<StarterAssetsInputs>();
            Vector2 move = input != null ? input.move : Vector2.zero;
            float speed = input != null && input.sprint ? SprintSpeed : MoveSpeed;
            Vector3 direction = transform.right * move.x + transform.forward * move.y;
            Vector3 motion = direction.normalized * (speed * Time.deltaTime);
            var controller = GetComponent<CharacterController>();
            if (controller != null) controller.Move(motion);
            else transform.position += motion;
        }

        void LateUpdate()
        {
            var input = GetComponent<StarterAssetsInputs>();
            if (input == null || input.look.sqrMagnitude < 0.01f || CinemachineCameraTarget == null) return;
            float pitch = CinemachineCameraTarget.transform.localEulerAngles.x;
            if (pitch > 180f) pitch -= 360f;
            pitch = Mathf.Clamp(pitch + input.look.y * RotationSpeed, BottomClamp, TopClamp);
            CinemachineCameraTarget.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
            transform.Rotate(Vector3.up * (input.look.x * RotationSpeed));
        }
    }
}
