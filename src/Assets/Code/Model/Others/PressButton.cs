using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Model.Others
{
    /// <summary>
    /// A button also pressed by a key.
    /// </summary>
    public class PressButton : Button
    {
        public KeyCode Key;

        private void Update()
        {
            if (interactable && Input.GetKeyDown(Key))
            {
                onClick.Invoke();
            }
        }
    }
}
