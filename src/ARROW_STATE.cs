/*
 * Names five arrow states: idle, drag, fire, done and broken.
 */
using UnityEngine;

    public enum ARROW_STATE
    {
        IDLE,
        DRAG,
        FIRE,
        DONE,
        BROKEN
    }
