// Stand-in for Vuforia's cloud recognition: it recognises nothing; the host tells a script when its target is
// seen (OnBecameVisible) or lost (OnBecameInvisible). Only the switch that the scripts turn is kept.
namespace Vuforia
{
    public class CloudRecoBehaviour : UnityEngine.MonoBehaviour
    {
        public bool CloudRecoEnabled = true;
    }
}
