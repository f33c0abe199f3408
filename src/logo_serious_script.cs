/*
 * Empty component with no fields or behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class logo_serious_script : MonoBehaviour
{
}
