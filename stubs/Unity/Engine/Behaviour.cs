// A stand-in for the Unity engine (not the engine): a component that can be enabled, with its lifecycle state.
namespace UnityEngine
{
    /// <summary>A component that can be enabled or disabled; receives the lifecycle messages.</summary>
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        /// <summary>Awake has run.</summary>
        internal bool awoken;
        /// <summary>OnEnable has run without a matching OnDisable.</summary>
        internal bool onEnabled;
        /// <summary>Start has run.</summary>
        internal bool started;

        /// <summary>Enabling or disabling sends OnEnable/OnDisable when the GameObject is active in the hierarchy.</summary>
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (!go.activeInHierarchy) return;
                if (value) Wake();
                else Sleep();
            }
        }

        /// <summary>Enabled and on a GameObject active in the hierarchy.</summary>
        public bool isActiveAndEnabled => enabledFlag && go.activeInHierarchy;

        /// <summary>Runs Awake once, then OnEnable when enabled (the GameObject is active in the hierarchy).</summary>
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabledFlag && !onEnabled && !destroyed && go.activeInHierarchy)
            {
                onEnabled = true;
                Send("OnEnable");
            }
        }

        /// <summary>Runs OnDisable when OnEnable ran before.</summary>
        internal void Sleep()
        {
            if (!onEnabled) return;
            onEnabled = false;
            Send("OnDisable");
        }
    }
}
