/*
 * Enumerations shared across the game for screen state, menu button kinds, barrier motion phases
 * and scene object kinds.
 */
using UnityEngine;

public class C_Enums {

    public enum GameStatus
    {
        menu,
        loca
    }

    public enum ButtonTypes
    {
        Sound,
        Like,
        Buy
    }

    public enum BarrierStatus
    {
        close,
        moveUp,
        open,
        moveDown
    }

    public enum TypeObject
    {
        train,
        car,
        barrier
    }
}
