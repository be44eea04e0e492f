using UnityEngine;

/*! \class ST_Resources
* \brief ST_Framework에서 제공하는 리소스 싱글톤.
*
*   리소스를 로드한다.
*/
public class ST_Resources : ST_Singleton<ST_Resources>
{
    #region Public method

    //! 지정한 경로의 리소스를 로드합니다.
    /*!
    *	\param	aPath	경로.
    *	\return 로드한 리소스.
    */
    public T_TYPE Get<T_TYPE>(string aPath)
        where T_TYPE : Object
    {
        // "as" returns null both for a missing path and for an asset of another type.
        return Resources.Load(aPath, typeof(T_TYPE)) as T_TYPE;
    }

    #endregion

    #region ST_Singleton override methods

    protected override void Initialize()
    {
    }

    #endregion
}
