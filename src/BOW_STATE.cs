/*
 * Names three bow states: idle, draw and shot, with internal visibility.
 */
using UnityEngine;

    enum BOW_STATE { IDLE, DRAW,SHOT}
