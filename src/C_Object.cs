/*
 * Base component that tags a scene object as a train, car or barrier.
 */
using UnityEngine;

public class C_Object : MonoBehaviour {

    public C_Enums.TypeObject me_typeObject;
}
