using UnityEngine;

/*! \class ST_OneShot
   * \brief 파티클과 애니메이션이 종료되면 자동으로 파괴되는 유틸리티 컴포넌트 입니다.
   */
[AddComponentMenu("ST Framework/Utilities/One Shot")]
public class ST_OneShot : MonoBehaviour
{
    //! Member variable

    private Animation mAnimation;   //!< 애니메이션.

    // Monobehaviour methods

    private void Update()
    {
        // Rechecked every frame. The object lives while anything is still animating or emitting.
        bool alive = false;

        // 애니메이션이 재생 중인지 판단함.
        if ((mAnimation != null) &&
            (mAnimation.isPlaying == true))
        {
            alive = true;
        }

        // 애니메이션이 재생 중이 아니면 파티클이 재생 중인지 판단함.
        if (alive == false)
        {
            ParticleSystem[] particles =
                GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem particle in particles)
            {
                // particleCount keeps the object alive until particles already emitted have died,
                // even after the system has stopped.
                if ((particle.isPlaying == true) ||
                    (particle.particleCount > 0))
                {
                    alive = true;
                    break;
                }
            }
        }

        // 애니메이션과 파티클이 종료되면 파괴함.
        if (alive == false)
        {
            // With no Animation and no particle systems, the object is destroyed on the first
            // Update.
            GameObject.Destroy(gameObject);
        }
    }

    private void Awake()
    {
        mAnimation = animation;

        ST_ObjectLinker objectLinker =
            GetComponent<ST_ObjectLinker>();

        if (objectLinker != null)
        {
            // The linked instance's Animation replaces this object's own. Its particle systems are
            // counted too, since it is created as a child.
            mAnimation =
                objectLinker.Create().GetComponent<Animation>();
        }
    }
}
