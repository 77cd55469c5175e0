/*
 * Each frame once enabled, sweeps a capsule forward from the mecha and pulls the first traffic car
 * it hits toward the player through AbsorbEffect. Init starts a one-second wait before absorbing
 * begins, except in boss mode. StopEffectInBossModel turns absorbing and its particle off again.
 */
using System.Collections;
using UnityEngine;

public class Absorb : MechaBehaviourBase 
{
    private bool canAbsorb;

    private float absorbDistance = 35;//吸收距离

    public override void Init()
    {
        base.Init();
        if (!GameData.Instance.isBossModel)
        {
            StartCoroutine("IEWaitAbsorb");
        }
    }

    IEnumerator IEWaitAbsorb()
    {
        yield return new WaitForSeconds(1); //修复crqq模型创建后还没初始化完毕就开始吸怪，从而造成修理吸取后的模型消失//
        canAbsorb = true;
        PlayerParticleController.Instance.PlayCRQJiJiaParticle();
    }

    void Update()
    {
        if (!canAbsorb)
        {
            return;
        }
        RaycastHit hit;
        Vector3 point0 = this.transform.position;
        Vector3 point1 = point0 + this.transform.up * 7;
        // The capsule of radius 5 spans from the base to 7 units up. It is swept forward up to
        // absorbDistance against layer 20 only.
        Physics.CapsuleCast(point0, point1, 5, transform.forward, out hit, absorbDistance, 1 << 20);
        if (hit.collider)
        {
            TrafficBase traffic = hit.collider.gameObject.GetComponent<TrafficBase>();
            traffic.AbsorbEffect(PlayerController.Instance.transform);
        }
    }
    /// <summary>
    /// boss模式 能量耗尽后让某些效果停止//
    /// </summary>
    public override void StopEffectInBossModel()
    {
        base.StopEffectInBossModel();
        canAbsorb = false;
        PlayerParticleController.Instance.StopCRQJiJiaParticle();
    }
}
