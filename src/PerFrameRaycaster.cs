/*
 * Casts a ray along this transform's forward each Update and caches the result for GetHitInfo.
 * GetOneShotInfo casts a fresh ray on demand instead. A miss leaves the hit's transform null,
 * which is what Lazer checks for.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PerFrameRaycaster : MonoBehaviour {

    private RaycastHit hitInfo;
    private RaycastHit oneShotHitInfo;
    private Transform tr;

    private void Awake() {
        tr = transform;
    }

    private void Update() {
        Physics.Raycast(tr.position, tr.forward, out hitInfo);
    }

    public RaycastHit GetHitInfo() {
        return hitInfo;
    }

    public RaycastHit GetOneShotInfo() {
        Physics.Raycast(tr.position, tr.forward, out oneShotHitInfo);
        return oneShotHitInfo;
    }

}
