/*
 * Holds a reference to a WeaponController and has no behavior of its own.
 */
using UnityEngine;

public class NestedWeaponController : MonoBehaviour
{
	public WeaponController weaponController;
}
