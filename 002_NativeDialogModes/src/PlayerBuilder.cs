/*
 * Turns a character model into a physical player one time only. TryBuild adds a kinematic
 * Rigidbody and puts sized colliders on the humanoid bones found through the child Animator. It
 * then creates a trigger child for coin pickup and hands that trigger, plus the rope start and end
 * locators, to the PlayerController on the same object. Awake clears the build flag and makes
 * every child renderer use light probes, with shadows neither cast nor received. The code expects
 * a humanoid Animator among the children and a PlayerController alongside.
 */
using UnityEngine;

public class PlayerBuilder : MonoBehaviour
{
    /// <summary>
    /// Guards TryBuild so that components are added only once. Awake clears it.
    /// </summary>
    private bool mIsBuilded;
    //------------------------------------------
    // ビルド
    //------------------------------------------
    public bool TryBuild(Player iPlayer)
    {
        // 既に処理済みなら無視するぜ
        if(this.mIsBuilded)
        {
            return false;
        }

        // Set before any work is done, so a build that stops partway is not retried.
        this.mIsBuilded = true;

        // プレイヤーノード取得
        Rigidbody    rigidbody = this.gameObject.AddComponent<Rigidbody>();
        rigidbody.useGravity   = false;
        rigidbody.mass         = 80.0f;
        // 回転を固定。重力を適応すると、パネルの上にプレイヤーがいると
        // 転げ落ちて安定しない恐れがあった為、対策で重力を切ってる。
        rigidbody.constraints  = RigidbodyConstraints.FreezeRotation;
        // Kinematic, so forces and collisions do not move the body.
        rigidbody.isKinematic  = true;

        // ボーン割り当て
        Animator animator = this.GetComponentInChildren<Animator>();
        {   // 胸
            // Each limb collider goes on the bone's own GameObject and takes the PLAYER layer, so
            // it follows the animated pose.
            Transform chest = animator.GetBoneTransform(HumanBodyBones.Chest);
            chest.gameObject.layer = (int)Layer.PLAYER;
            CapsuleCollider capsule = chest.gameObject.AddComponent<CapsuleCollider>();
            capsule.radius = 0.2f;
            capsule.height = 1.2f;
        }
        {   // 左手
            Transform tran = animator.GetBoneTransform(HumanBodyBones.LeftHand);
            tran.gameObject.layer = (int)Layer.PLAYER;
            SphereCollider sphere = tran.gameObject.AddComponent<SphereCollider>();
            sphere.radius = 0.1f;
            // The hand spheres are shifted 0.03 outward in the bone's local space, to the left for
            // the left hand and to the right for the right hand.
            sphere.center = Vector3.left * 0.03f;
        }
        {   // 右手
            Transform tran = animator.GetBoneTransform(HumanBodyBones.RightHand);
            tran.gameObject.layer = (int)Layer.PLAYER;
            SphereCollider sphere = tran.gameObject.AddComponent<SphereCollider>();
            sphere.radius = 0.1f;
            sphere.center = Vector3.right * 0.03f;
        }
        {   // 左太もも
            Transform tran    = animator.GetBoneTransform(HumanBodyBones.LeftUpperLeg);
            tran.gameObject.layer  = (int)Layer.PLAYER;
            CapsuleCollider capsule = tran.gameObject.AddComponent<CapsuleCollider>();
            // The thigh capsules sit 0.1 down the bone and the shin capsules 0.2. All of them are
            // 0.5 tall with radius 0.1.
            capsule.center = Vector3.down * 0.1f;
            capsule.radius = 0.1f;
            capsule.height = 0.5f;
        }
        {   // 右太もも
            Transform tran    = animator.GetBoneTransform(HumanBodyBones.RightUpperLeg);
            tran.gameObject.layer  = (int)Layer.PLAYER;
            CapsuleCollider capsule = tran.gameObject.AddComponent<CapsuleCollider>();
            capsule.center = Vector3.down * 0.1f;
            capsule.radius = 0.1f;
            capsule.height = 0.5f;
        }
        {   // 左すね
            Transform tran    = animator.GetBoneTransform(HumanBodyBones.LeftLowerLeg);
            tran.gameObject.layer  = (int)Layer.PLAYER;
            CapsuleCollider capsule = tran.gameObject.AddComponent<CapsuleCollider>();
            capsule.center = Vector3.down * 0.2f;
            capsule.radius = 0.1f;
            capsule.height = 0.5f;
        }
        {   // 右すね
            Transform tran    = animator.GetBoneTransform(HumanBodyBones.RightLowerLeg);
            tran.gameObject.layer  = (int)Layer.PLAYER;
            CapsuleCollider capsule = tran.gameObject.AddComponent<CapsuleCollider>();
            capsule.center = Vector3.down * 0.2f;
            capsule.radius = 0.1f;
            capsule.height = 0.5f;
        }
        {   // 左つま先
            Transform tran    = animator.GetBoneTransform(HumanBodyBones.LeftToes);
            tran.gameObject.layer  = (int)Layer.PLAYER;
            CapsuleCollider capsule = tran.gameObject.AddComponent<CapsuleCollider>();
            // The offset is (0, 0.03, -0.03), which is slightly up and back from the toe bone.
            capsule.center = (Vector3.up + Vector3.back) * 0.03f;
            capsule.radius = 0.07f;
            capsule.height = 0.3f;
            capsule.direction = 2;  // Z
        }
        {   // 右つま先
            Transform tran    = animator.GetBoneTransform(HumanBodyBones.RightToes);
            tran.gameObject.layer  = (int)Layer.PLAYER;
            CapsuleCollider capsule = tran.gameObject.AddComponent<CapsuleCollider>();
            capsule.center = (Vector3.up + Vector3.back) * 0.03f;
            capsule.radius = 0.07f;
            capsule.height = 0.3f;
            capsule.direction = 2;  // Z
        }

        // コインの判定を運ぶトリガー
        GameObject triggerForCoin = new GameObject("GetArea");
        // The trigger is on the GET_AREA layer, so it is kept apart from the limb colliders on
        // the Player layer.
        triggerForCoin.layer = (int)Layer.GET_AREA;
        triggerForCoin.transform.parent        = this.transform;
        triggerForCoin.transform.localPosition = Vector3.zero;
        triggerForCoin.transform.localRotation = Quaternion.identity;
        SphereCollider sphereForCoin           = triggerForCoin.AddComponent<SphereCollider>();
        sphereForCoin.isTrigger                = true;
        // The trigger starts with radius 0, and this method does not size it further.
        sphereForCoin.radius                   = 0;
        // プレイヤーローカルにアクセス
        PlayerController local = this.GetComponent<PlayerController>();
        // A PlayerController must be on this object. It receives the sphere collider itself.
        local.SetGetArea(sphereForCoin);

        // ロープ始点位置取り出し
        var foundTransforms = this.transform.GetComponentsInChildren<Transform>();
        // Every descendant, and this object too, is checked by name. If a name repeats, the last
        // match found is the one registered.
        foreach(var transform in foundTransforms)
        {
            if (transform.name == "Loc_RopeStart")
            {
                // プレイヤーローカルにロープ始点を登録
                local.SetRopeLocatorStart(transform);
            }
            if (transform.name == "Loc_RopeEnd")
            {
                // プレイヤーローカルにロープ終点を登録
                local.SetRopeLocatorEnd(transform);
            }
        }
        // Returns true only on the first call. Later calls return false at the guard and change
        // nothing.
        return true;
    }

    /// <summary>
    /// ボーンのTransformを返す
    /// </summary>
    /// <param name="iName"></param>
    /// <returns></returns>
    private Transform GetBoneTransform(string iName)
    {
        // Returns the first transform named iName among this object and its children, or null.
        // TryBuild uses the Animator's humanoid mapping instead.
        Transform[] transforms = null;
        transforms = this.GetComponentsInChildren<Transform>();
        foreach (var trans in transforms)
        {
            if (trans.name == iName)
            {
                return trans;
            }
        }
        return null;
    }

    // Use this for initialization
    void Awake()
    {
        // 初期化
        this.mIsBuilded = false;

        // ライティング調整
        var allRender = this.transform.GetComponentsInChildren<Renderer>();
        // Covers every Renderer found under this object at Awake time. Renderers added later are
        // left unchanged.
        foreach (var render in allRender)
        {
            render.castShadows    = false;
            render.receiveShadows = false;
            render.useLightProbes = true;
        }

    }
}
