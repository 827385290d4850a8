/*
 * Wraps one serialized input asset so a game state can enable or disable all its actions together.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace GameState
{
    [Serializable]
    public class GameStateInputToggle
    {
        [SerializeField]
        private InputActionAsset inputActionAsset;

        public void Enable()
        {
            inputActionAsset.Enable();
        }

        public void Disable()
        {
            inputActionAsset.Disable();
        }
    }
}
