/*
 * Describes one game state. Enabling it applies its time scale, cursor lock and visibility, and
 * enables each input toggle. Disabling only disables those toggles. The controller raises the
 * toggle event to tell listeners.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GameState
{
    [CreateAssetMenu(menuName = "SA/GameState/GameState")]
    public class GameStateScriptableObject : ScriptableObject
    {
        [SerializeField]
        private float timeScale;
        public UnityEvent<bool> gameStateToggle = new UnityEvent<bool>();
        [SerializeField]
        private CursorLockMode lockMode;
        [SerializeField]
        private bool cursorVisible;
        [SerializeField]
        private GameStateInputToggle[] inputActionAssets;
        
        public void Enable()
        {
            Time.timeScale = timeScale;
            Cursor.lockState = lockMode;
            Cursor.visible = cursorVisible;
            foreach(var iac in inputActionAssets)
                iac.Enable();
        }

        /// <summary>
        /// Time scale and cursor settings stay as they are here; the next state's Enable overwrites
        /// them.
        /// </summary>
        public void Disable()
        {
            foreach(var iac in inputActionAssets)
                iac.Disable();
        }

        public void InvokeListners(bool value)
        {
            gameStateToggle.Invoke(value);
        }
    }
}
