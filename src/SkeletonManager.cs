/*
 * Supplies Spine skeleton data for enemies. Regular monsters are drawn at random from the pool for
 * level 5, 4 or 3, or replaced by one fixed asset in football mode. Bosses are looked up by id.
 */
using UnityEngine;
using Spine.Unity;

public class SkeletonManager : MonoBehaviour
{
    [SerializeField] SkeletonDataAsset[] m_MonsterSkeletonsN5;
    [SerializeField] SkeletonDataAsset[] m_MonsterSkeletonsN4;
    [SerializeField] SkeletonDataAsset[] m_MonsterSkeletonsN3;
    [SerializeField] SkeletonDataAsset[] m_BossSkeletons;
	[SerializeField] SkeletonDataAsset   m_FootballMonster;

    public SkeletonDataAsset GetMonsterSkeleton(int level)
    {
        if (GameController.footballMode)
        {
            return m_FootballMonster;
        }

        // Any other level falls through to null. The integer Random.Range excludes Length, so each
        // index stays in range.
        switch (level)
        {
            case 5: return m_MonsterSkeletonsN5[Random.Range(0, m_MonsterSkeletonsN5.Length)];
            case 4:  return m_MonsterSkeletonsN4[Random.Range(0, m_MonsterSkeletonsN4.Length)];
            case 3:  return m_MonsterSkeletonsN3[Random.Range(0, m_MonsterSkeletonsN3.Length)];
        }

        return null;
    }

    public SkeletonDataAsset GetBossSkeleton(int bossId)
    {
        // bossId indexes the array directly and must be from 0 to Length - 1.
        return m_BossSkeletons[bossId];
    }
}
