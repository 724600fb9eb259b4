/*
 * Shared settings for C_Arrow: the arrow motion curve and the source of the level index.
 */
using UnityEngine;

public class C_Arrows : MonoBehaviour {

	public AnimationCurve	mac_arrowMig;

	public C_Locations mc_locations;
}
