using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens;
        public float ySens;
        private Collider currentCollider;

        void Update()
        {
            // Get mouse position as position of cursor. Without this you have a double mouse cursor.
            Vector3 pos = new Vector3(Input.mousePosition.x * xSens, Input.mousePosition.y * ySens - 1, transform.position.z);
            transform.position = pos;

            // This is the part that moves the cursor
            VRInputModule.cursorPosition = transform.position;

            // Check if there is a Collider and left mouse button was pressed.
            if (Input.GetMouseButtonDown(0) && currentCollider)
            {
                // Send Submit event to PointerEventData registered in the VR Input Module
                VRInputModule.PointerSubmit(currentCollider.gameObject);
            }
        }

        /// <summary>
        /// Unity calls trigger callbacks only when one of the two colliders has a Rigidbody.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            // Mock PointerEnter event
            VRInputModule.PointerEnter(other.gameObject);

            // Set current Collider for later usage
            currentCollider = other;
        }

        private void OnTriggerExit(Collider other)
        {
            // Mock PointerExit event
            VRInputModule.PointerExit(other.gameObject);

            // Clear the Collider, unless the cursor left another one than the current
            if (other == currentCollider)
                currentCollider = null;
        }
    }
}
