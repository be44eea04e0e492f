// Stand-in for UnityEngine.Matrix4x4: a 4x4 transform matrix (column vectors, mRowCol).
using System;

namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public float this[int iRow, int iColumn]
		{
			get { return this[iRow + iColumn * 4]; }
			set { this[iRow + iColumn * 4] = value; }
		}

		/// <summary>Column-major index: row + column * 4.</summary>
		public float this[int iIndex]
		{
			get
			{
				switch(iIndex) {
				case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
				case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
				case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
				case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch(iIndex) {
				case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
				case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
				case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
				case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		/// <summary>Translation, rotation and scale: applies scale, then rotation, then translation.</summary>
		public static Matrix4x4 TRS(Vector3 iPos, Quaternion iQ, Vector3 iS)
		{
			Vector3 aX = iQ * new Vector3(iS.x, 0f, 0f);
			Vector3 aY = iQ * new Vector3(0f, iS.y, 0f);
			Vector3 aZ = iQ * new Vector3(0f, 0f, iS.z);
			Matrix4x4 aM = new Matrix4x4();
			aM.m00 = aX.x; aM.m10 = aX.y; aM.m20 = aX.z;
			aM.m01 = aY.x; aM.m11 = aY.y; aM.m21 = aY.z;
			aM.m02 = aZ.x; aM.m12 = aZ.y; aM.m22 = aZ.z;
			aM.m03 = iPos.x; aM.m13 = iPos.y; aM.m23 = iPos.z;
			aM.m33 = 1f;
			return aM;
		}

		public Vector3 MultiplyPoint3x4(Vector3 iP)
		{
			return new Vector3(
				m00 * iP.x + m01 * iP.y + m02 * iP.z + m03,
				m10 * iP.x + m11 * iP.y + m12 * iP.z + m13,
				m20 * iP.x + m21 * iP.y + m22 * iP.z + m23);
		}

		public static Matrix4x4 operator *(Matrix4x4 iL, Matrix4x4 iR)
		{
			Matrix4x4 aM = new Matrix4x4();
			for(int aRow = 0; aRow < 4; aRow++) {
				for(int aCol = 0; aCol < 4; aCol++) {
					aM[aRow, aCol] = iL[aRow, 0] * iR[0, aCol] + iL[aRow, 1] * iR[1, aCol] + iL[aRow, 2] * iR[2, aCol] + iL[aRow, 3] * iR[3, aCol];
				}
			}
			return aM;
		}

		public bool Equals(Matrix4x4 iOther)
		{
			for(int aI = 0; aI < 16; aI++) { if(this[aI] != iOther[aI]) { return false; } }
			return true;
		}
		public override bool Equals(object iOther) { return (iOther is Matrix4x4) && Equals((Matrix4x4)iOther); }

		public override int GetHashCode()
		{
			int aHash = 0;
			for(int aI = 0; aI < 16; aI++) { aHash = aHash * 31 + this[aI].GetHashCode(); }
			return aHash;
		}

	}
}
