using UnityEngine;
using UnityEngine.AI;
using UnityStandIn;

public static partial class Scenes
{
    /// <summary>Level 9: the salad bowl pops six Toms; three cabinets burst at their time, the middle
    /// one letting out the rolling pot with its Pomohs, the others a Tom; a Tom entering the ceiling
    /// trigger drops three more; the results with the time bonus.</summary>
    [Scene("Level09", 16)]
    static void Level09()
    {
        LevelScene s = KitchenLevel();
        Bowl(s, 6);
        Transform[] run = KitchenRun();
        GameObject[] inside = { Tom<TomBaseScript>(Host.Prefab("CabinetTom1"), run).gameObject, RollingPotPrefab(), Tom<TomBaseScript>(Host.Prefab("CabinetTom3"), run).gameObject };
        float[,] when = { { 6f, 5f }, { 10f, 4f }, { 14f, 3f } };
        var events = new Level09Control.scriptedBoomEvents[3];
        for (int i = 0; i < events.Length; i++)
        {
            ExplosiveScript cabinet = Door("Cabinet" + (i + 1), -6f + 6f * i, 12f);
            Add<Level09Cabinet>(cabinet.gameObject, c => { c.prefab1 = inside[i]; c.boomObj = cabinet.gameObject; });
            events[i] = new Level09Control.scriptedBoomEvents { boomObj = cabinet.gameObject, gtTimeElapsed = when[i, 0], ltTargetRemaining = (int)when[i, 1] };
        }
        GameObject ceiling = Obj("Ceiling");
        Add<MeshCollider>(ceiling, c => c.enabled = false);
        GameObject trigger = Obj("CeilingTrigger");
        trigger.transform.position = new Vector3(0f, 0f, 9f);
        Add<BoxCollider>(trigger, c => c.isTrigger = true);
        Add<Level09CeilingSpawn>(trigger, c =>
        {
            c.prefabObject = Tom<TomBaseScript>(Host.Prefab("CeilingTom"), run).gameObject;
            c.dropRangeX = new Vector2(-2f, 2f);
            c.dropRangeZ = new Vector2(-1f, 1f);
            c.ceilingObject = ceiling;
            c.dropCount = 3;
        });
        Add<Level09Control>(Obj("Level09Control"), c => c.boomEvents = events);
        KitchenResults<ScoreTotalingL9>(s, true);
    }

    /// <summary>The rolling pot: a Pomoh riding a pot and one climbing it, rolling toward the far side
    /// of the kitchen; a hit on the pot or the rider knocks them over.</summary>
    static GameObject RollingPotPrefab()
    {
        GameObject rig = Host.Prefab("RollingPot");
        Add<NavMeshAgent>(rig, a => a.speed = 2f);
        Add<CharacterController>(rig);
        Add<AudioSource>(rig);
        GameObject pot = Obj("Pot", rig), rider = Obj("PotPomoh", rig), climber = Obj("ClimbingPomoh", rig);
        foreach (GameObject g in new[] { pot, rider, climber }) Add<Animator>(g);
        Add<Rigidbody>(pot, r => r.isKinematic = true);
        Add<Rigidbody>(rider, r => r.isKinematic = true);
        RollingPot rolling = Add<RollingPot>(rig, r =>
        {
            r.potObj = pot;
            r.pomoh1Obj = rider;
            r.pomoh2Obj = climber;
            r.potTargetPosition = new Vector3(10f, 0f, 8f);
            r.hitParticleFX1 = Obj("HitSmoke", rig, false);
            r.rollingFx = Clip("pot_rolling");
            r.potHitFx = Clip("pot_hit");
            r.pomohHitFx = Clip("pomoh_hit");
            r.pomohScreamFx = Clip("pomoh_scream");
        });
        Add<RollingPot_Pot>(pot, p => p.RollingPot = rolling);
        Add<RollingPot_Pomoh>(rider, p => p.RollingPot = rolling);
        return rig;
    }
}
