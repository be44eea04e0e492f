/*
 * Builds a vertex-coloured rectangle mesh of Width by Height units centred on the object's origin,
 * optionally with UVs, and keeps a BoxCollider the same size. Each Update compares the public
 * fields with the values last applied. On any change it rewrites the vertices and colours, and on
 * a size change it also resizes the collider. The component also runs in edit mode, so edits made
 * in the Inspector show at once.
 */
#region Using

using UnityEngine;

#endregion

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("ST Framework/Rendering/Sprite Mesh")]
[ExecuteInEditMode]
public class ST_SpriteMesh : MonoBehaviour
{
    /// <summary>
    /// Read only in CreateMesh, so a change made later has no effect until a new mesh is created.
    /// </summary>
    public bool    IsUV;      // UV を使うかどうか

    public int     Width  = 0;
    public int     Height = 0;

    public Color   Color  = Color.white;

    private Mesh       mMesh;
    private BoxCollider mCollider;

    // 現在の Mesh の状態
    private int    mWidth;
    private int    mHeight;
    private Color  mColor;

    //================================================================================
    // Public
    //================================================================================
    public Mesh GetMesh()
    {
        if (mMesh == null)
        {
            CreateMesh();
        }

        return (mMesh);
    }

    //================================================================================
    // Private
    //================================================================================
    private void Awake()
    {
        // 更新されないようにしておく
        mMesh = null;

        // キャッシュ
        mCollider = GetComponent<BoxCollider>();

        // 初期状態は必ず変える
        mWidth  = 0;
        mHeight = 0;
        mColor  = Color.white;

        // Mesh 作成
        CreateMesh();
    }

    private void Update()
    {
        bool lIsChangeSize = ((Width != mWidth) || (Height != mHeight));
        bool lIsChangeColor = (Color != mColor);

        if (lIsChangeSize || lIsChangeColor)
        {
            // Mesh 更新
            UpdateMesh();
        }

        if (lIsChangeSize)
        {
            // Collider 更新
            UpdateCollider();
        }
    }

    private void CreateMesh()
    {
        // 古い Mesh を削除
        if (mMesh != null)
        {
            DestroyImmediate(mMesh);
            mMesh = null;
        }

        // 新規作成
        mMesh       = new Mesh();
        // HideAndDontSave keeps the generated mesh out of the hierarchy and out of saved scenes,
        // which matters because the component also runs in edit mode.
        mMesh.hideFlags = HideFlags.HideAndDontSave;

        mMesh.vertices  = new Vector3[4];
        mMesh.colors    = new Color[4];
        // Vertices 0 to 3 are top-left, top-right, bottom-left and bottom-right, so triangles
        // 0-1-2 and 2-1-3 cover the whole quad.
        mMesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };

        if (IsUV)
        {
            Vector2[] lUVs = new Vector2[4];

            // V runs from 1 on the top row to 0 on the bottom row, mapping the whole texture onto
            // the quad.
            lUVs[0] = new Vector2(0, 1);
            lUVs[1] = new Vector2(1, 1);
            lUVs[2] = new Vector2(0, 0);
            lUVs[3] = new Vector2(1, 0);

            mMesh.uv = lUVs;
        }

        // Mesh 更新
        UpdateMesh();

        // Collider 更新
        UpdateCollider();

        // アタッチ
        GetComponent<MeshFilter>().mesh = mMesh;
    }

    private void UpdateMesh()
    {
        mWidth  = Width;
        mHeight = Height;
        mColor  = Color;

        // 更新
        float lW = mWidth  / 2.0f;
        float lH = mHeight / 2.0f;

        // 値を取り出し
        Vector3[] lVertices = mMesh.vertices;
        Color[]   lColors   = mMesh.colors;

        // 設定
        lVertices[0] = new Vector3(-lW,  lH, 0);
        lVertices[1] = new Vector3( lW,  lH, 0);
        lVertices[2] = new Vector3(-lW, -lH, 0);
        lVertices[3] = new Vector3( lW, -lH, 0);

        for (int i = 0; i < lColors.Length; i++)
        {
            lColors[i] = mColor;
        }

        // 戻す
        mMesh.vertices = lVertices;
        mMesh.colors   = lColors;

        // 境界ボックスを再計算
        mMesh.bounds = new Bounds(
                Vector3.zero,
                new Vector3(mWidth, mHeight, 0));
    }

    private void UpdateCollider()
    {
        Bounds lBounds = mMesh.bounds;

        // The collider copies the mesh bounds, so it has zero depth along z.
        mCollider.center = lBounds.center;
        mCollider.size = lBounds.size;
    }
}
