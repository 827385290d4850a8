/*
 * Keeps a stack of game states in which the last one is active. Adding a state deactivates and
 * notifies the current top before activating the new one. Removing a state reactivates whatever is
 * then on top. Only the first instance is kept, later copies destroy themselves, and the kept one
 * starts by pushing the default state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameState
{
    public class GameStateController : MonoBehaviour
    {
        [SerializeField]
        private GameStateScriptableObject defaultState;

        private static GameStateController instance;
        public static GameStateController Instance => instance;

	    [SerializeField]
        private List<GameStateScriptableObject> states = new List<GameStateScriptableObject>();
    
        private void Awake()
        {
            if(instance == null)
                instance = this;
            else 
            {
                Destroy(gameObject);
                return;
            }

            AddGameState(defaultState);
        }

        public void AddGameState(GameStateScriptableObject state)
        {
            if(states.Count > 0)
            {
                states.Last().Disable();
                states.Last().InvokeListners(false);
            }
            state.Enable();
            state.InvokeListners(true);
            states.Add(state);
        }

        public void RemoveGameState(GameStateScriptableObject state)
        {
            state.InvokeListners(false);
            state.Disable();
            // List.Remove drops only the first match; if the removed state was not the top, the
            // unchanged top is enabled and notified with true again.
            states.Remove(state);
            if(states.Count > 0)
            {
                states.Last().Enable();
                states.Last().InvokeListners(true);
            }
        }
    }
}
