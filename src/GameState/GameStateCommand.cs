/*
 * Pushes the assigned game state onto the controller's stack while this component is enabled and
 * removes it again when disabled; nothing happens if no controller exists yet.
 */
using UnityEngine;

namespace GameState
{
    public class GameStateCommand : MonoBehaviour
    {
        [SerializeField]
        private GameStateScriptableObject gameState;

        public void OnEnable()
        {
            if(GameStateController.Instance)
                GameStateController.Instance.AddGameState(gameState);
        }

        public void OnDisable()
        {
            if(GameStateController.Instance)
                GameStateController.Instance.RemoveGameState(gameState);
        }
    }
}
