/*
 * Passes a click on the barrier arm to its C_Barrier.
 */
using UnityEngine;

public class C_BarrierPerecladina : MonoBehaviour {
	public C_Barrier	mc_barrier;

	public void f_Click()
	{
		mc_barrier.f_Click(false);
	}
}
