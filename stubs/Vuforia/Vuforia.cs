// Stand-in for Vuforia's abstract behaviours: empty, so that the AR camera can carry them.
using UnityEngine;

namespace Vuforia {
	public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }
	public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }
	public abstract class CylinderTargetAbstractBehaviour : MonoBehaviour { }
}
