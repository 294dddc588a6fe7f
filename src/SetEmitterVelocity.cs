/*
 * Pooled particle effect: Init sets each emitter's local velocity to the opposite of the player
 * ship's velocity, then after LifeTime seconds returns the object to the pool through
 * gameWorld.DestroyPooled.
 */
using BattleGroupModel;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class SetEmitterVelocity : PoolObject
{
    public List<ParticleEmitter> ParticleEmitters;
    public float LifeTime;

    public override void Init()
    {
        base.Init();

        var gameWorldView = GameWorldView.GameWorldStatic;
        foreach (var emitter in this.ParticleEmitters)
        {
            emitter.localVelocity = -gameWorldView.GetPlayerShipVelocity();
        }

        StartCoroutine(RemoveAfter(LifeTime));
    }

    IEnumerator RemoveAfter(float LifeTime)
    {
        yield return new WaitForSeconds(LifeTime);

        this.gameWorld.DestroyPooled(this);
    }
}
