/*
 * Concrete Vuforia component that takes all its behaviour from CloudRecoAbstractBehaviour.
 */
using UnityEngine;

namespace Vuforia
{
	public class CloudRecoBehaviour : CloudRecoAbstractBehaviour 
	{
	}
}
