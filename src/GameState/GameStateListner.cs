/*
 * Relays the assigned game state's toggle event to this component's own UnityEvent while enabled,
 * so scene objects can react to that state turning on (true) or off (false).
 */
using UnityEngine.Events;
using UnityEngine;

namespace GameState
{
    public class GameStateListner : MonoBehaviour
    {
        [SerializeField]
        private GameStateScriptableObject gameState;
        public UnityEvent<bool> gameStateToggle = new UnityEvent<bool>();
        
        public void OnEnable()
        {
            gameState.gameStateToggle.AddListener(OnToggleGameState);
        }

        public void OnDisable()
        {
            gameState.gameStateToggle.RemoveListener(OnToggleGameState);
        }

        private void OnToggleGameState(bool value)
        {
            gameStateToggle.Invoke(value);
        }
    }
}
