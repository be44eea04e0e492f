using UnityEngine;

/*! \class	ST_ObjectLinker
   *	\brief	오브젝트를 링크해 게임 오브제그트를 자동으로 생성해주는 유틸리티 컴포넌트 입니다.
   */
[AddComponentMenu("ST Framework/Utilities/Object Linker")]
public class ST_ObjectLinker : MonoBehaviour
{
    #region Inspector variable

    //! 태그 복제 옵션.
    public enum Option
    {
        NONE,               //!< 복제 하지 않음.
        COPY,               //!< 복제 함.
        COPY_RECURSIVE,     //!< 하위 오브젝트 까지 복제 함.
    }

    public Transform Object;            //!< 게임 오브젝트.
    public bool RemoveClone;            //!< 복제 제거 여부.
    public Option TagOption;            //!< 태그 복제 옵션.
    public Option LayerOption;          //!< 레이어 복제 옵션.
    public bool OverridePosition;       //!< 위치 덮어 씀 여부.
    public Vector3 Position;            //!< 위치.
    public bool OverrideRotation;       //!< 각도 덮어 씀 여부.
    public Vector3 Rotation;            //!< 각도.
    public bool CreateOnAwake = true;

    #endregion

    #region Public method

    //! 지정된 Object 변수를 사용하여 게임 오브젝트를 생성 합니다.
    /*!
    *	\return 생성된 게임 오브젝트를 반환 합니다.
    */
    public Transform Create()
    {
        if (Object == null)
        {
            return null;
        }

        // 오브젝트 자식으로 게임 오브젝트를 생성함.
        Transform obj = (Transform)Instantiate(Object);
        obj.parent = transform;
        obj.localPosition = (OverridePosition) ? Position : Object.localPosition;
        obj.localRotation = (OverrideRotation) ? Quaternion.Euler(Rotation) : Object.localRotation;
        obj.localScale = Object.localScale;

        // 복제 제거 (이름에서 "(Clone)" 제거함).
        if (RemoveClone)
        {
            obj.name = Object.name;
        }

        // 속성 변수 저장
        string tag = gameObject.tag;
        int layer = gameObject.layer;

        Transform[] childs =
            obj.GetComponentsInChildren<Transform>();

        // 게임 오브젝트 복제.
        if ((TagOption == Option.COPY) ||
            (TagOption == Option.COPY_RECURSIVE))
        {
            obj.gameObject.tag = tag;
        }

        // 게임 오브젝트 레이어 복제.
        if ((LayerOption == Option.COPY) ||
            (LayerOption == Option.COPY_RECURSIVE))
        {
            obj.gameObject.layer = layer;
        }

        // 하위 오브젝트 처리.
        if (childs != null)
        {
            for (int i = 0; i < childs.Length; ++i)
            {
                // 하위 게임 오브젝트 복제.
                if (TagOption == Option.COPY_RECURSIVE)
                {
                    childs[i].gameObject.tag = tag;
                }

                // 하위 게임 오브젝트 레이어 복제.
                if (LayerOption == Option.COPY_RECURSIVE)
                {
                    childs[i].gameObject.layer = layer;
                }
            }
        }

        // 생성된 게임 오브젝트를 반환 함.
        return obj;
    }

    #endregion

    #region Monobehaviour methods

    private void Awake()
    {
        // A one-shot on this object creates the linked object itself, to watch its animation.
        if ((CreateOnAwake == true) &&
            (GetComponent<ST_OneShot>() == null))
        {
            Create();
        }
    }

    #endregion
}
