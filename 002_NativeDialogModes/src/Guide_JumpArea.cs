/*
 * Sizes a set of jump-range areas from the player's jump distances and merges the visible ones
 * into this object's single mesh and collider. Start must run first: it collects the mesh filters
 * under Guides, allocates one CombineInstance per filter and gives this object a fresh Mesh. SetUp
 * stores each area's base size. After Boot, UpdateAreaSize shows the areas up to a combo index and
 * scales them by a rate. It rebuilds the combined mesh and MeshCollider only when the index, the
 * rate or the guide position has changed since the last call.
 */
using UnityEngine;

public class Guide_JumpArea : MonoBehaviour
{
    public Transform[] Areas;
    public Material		TargetMaterial;
    public GameObject	Guides;

    bool mIsBoot;
    float[] mSizes;
    MeshFilter[] mMeshFilters;
    CombineInstance[] mMeshes;

    int mCurentCombo;
    float mCurentRate;
    Vector3 mCurentPosition;

    public bool IsBoot()
    {
        return mIsBoot;
    }

    public void SetUp(PlayerController iPlayer)
    {
        // Each area's size is the player's maximum jump distance times its jump rate for step i +
        // 1. For example, jumpDistMax 4 with a rate of 0.5 gives a uniform scale of 2.
        mSizes = new float[Areas.Length];
        for ( int i = 0 ; i < Areas.Length ; ++i )
        {
            float size = iPlayer.jumpDistMax * iPlayer.GetJumpRate( i + 1 );
            mSizes[ i ] = size;
            Areas[ i ].localScale = Vector3.one * mSizes[ i ];
        }
    }

    public void Boot()
    {
        mIsBoot = true;

        renderer.enabled = true;
        collider.enabled = true;
    }

    public void Terminate()
    {
        renderer.enabled = false;
        collider.enabled = false;
        mIsBoot = false;
    }

    public void UpdateAreaSize( int iCombo, float iRate )
    {
        // Nothing is resized or rebuilt until Boot has run and SetUp has filled mSizes.
        if ( !mIsBoot )
            return;
        if ( mSizes == null || mSizes.Length == 0 )
            return;

        // The last combo, rate and position are cached so that CombineMeshes and the collider
        // rebuild run only on frames where one of them differs.
        bool isNeedCombine = false;
        if ( mCurentCombo != iCombo || mCurentRate != iRate || 
            mCurentPosition != Guides.transform.position )
            isNeedCombine = true;
        mCurentCombo = iCombo;
        mCurentRate = iRate;
        mCurentPosition = Guides.transform.position;

        for ( int i = 0 ; i < Areas.Length ; ++i )
        {
            // Areas 0 through iCombo inclusive are shown; for example, iCombo 1 activates areas 0
            // and 1 and hides the rest.
            Areas[ i ].gameObject.SetActive( ( i <= iCombo ) );
            if ( Areas[ i ].gameObject.activeSelf )
            {
                // The area's own renderer is switched off so that only the combined mesh on this
                // object is drawn.
                MeshRenderer meshR = Areas[ i ].GetComponentInChildren<MeshRenderer>();
                if ( meshR != null )
                    meshR.enabled = false;
                Areas[ i ].localScale = Vector3.one * ( mSizes[ i ] * iRate );

                // The mesh filters are indexed in step with Areas, and each active slot takes its
                // filter's world matrix after the rescale above.
                mMeshes[ i ].mesh = mMeshFilters[ i ].sharedMesh;
                mMeshes[ i ].transform = mMeshFilters[ i ].transform.localToWorldMatrix;
            }
            else
            {
                // A hidden area's slot copies slot 0, so every CombineInstance entry holds a mesh
                // when CombineMeshes runs.
                mMeshes[ i ].mesh = mMeshes[ 0 ].mesh;
                mMeshes[ i ].transform = mMeshes[ 0 ].transform;
            }
        }

        if ( isNeedCombine )
        {
			transform.GetComponent<MeshFilter>().sharedMesh.CombineMeshes( mMeshes );

			transform.gameObject.renderer.sharedMaterial = TargetMaterial;
			// Clearing sharedMesh before reassigning it makes the MeshCollider re-read a mesh that
			// was changed in place.
			transform.GetComponent<MeshCollider>().sharedMesh = null;
			transform.GetComponent<MeshCollider>().sharedMesh = transform.GetComponent<MeshFilter>().sharedMesh;
            transform.GetComponent<MeshCollider>().enabled = true;
        }
    }

    public void UpdatePosition( Vector3 iPosition )
    {
        // The guide is first placed at the given point. A ray is then cast along +z from 100 units
        // behind it, and the guide snaps to the first WALL hit; with no hit it keeps iPosition.
        Guides.transform.position = iPosition;

        Vector3 offset = Vector3.back * 100f;
        Vector3 start = iPosition + offset;
        LayerMask mask = ST_Unity.GetLayerMask( Layer.WALL );
        Ray ray = new Ray( start, Vector3.forward );
        RaycastHit info;
        if ( Physics.Raycast( ray, out info, float.PositiveInfinity, mask ) )
        {
            Guides.transform.position = info.point;
        }
    }


    void Start()
    {
        // The collider stays off until Boot, so the guide cannot be hit by raycasts before it is
        // shown.
        if ( collider != null ) collider.enabled = false;

        mMeshFilters = Guides.GetComponentsInChildren<MeshFilter>();
        mMeshes = new CombineInstance[ mMeshFilters.Length ];
        transform.GetComponent<MeshFilter>().sharedMesh = new Mesh();

        mCurentCombo = 0;
        mCurentRate = 0f;
    }
}
