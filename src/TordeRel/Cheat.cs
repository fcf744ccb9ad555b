using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Development switches of the game, set in the inspector. The defaults leave every rule in force.
    /// </summary>
    [AddComponentMenu("TordeRel/Bridge/Cheat")]
    public class Cheat : SingletonMonoBehaviour<Cheat>
    {
        public enum State
        {
            Off,    // the world is never offered
            Auto,   // the world is offered inside its time frame
            On,     // the world is always offered
        }

        public State winterworld = State.Auto;
        public State easterworld = State.Auto;
        public State halloweenworld = State.Auto;

        public bool isGuiVisible = false;

        public bool unlockDlc1 = false;
        public bool unlockDlc2Trains = false;
        public bool unlockJuggernaut = false;
        public bool unlockJuggernautHints = false;
        public bool unlockTruckHints = false;
    }
}
