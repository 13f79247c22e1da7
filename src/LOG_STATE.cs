using UnityEngine;

    /// <summary>
    /// States of the log: standing still, or spinning at SPIN_SPEED.
    /// </summary>
    enum LOG_STATE { IDLE, SPIN }
