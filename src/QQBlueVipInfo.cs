/*
 * Holds membership flags and level, set through the constructors or decoded from a ByteMessage by
 * Unpack.
 */
using UnityEngine;

public class QQBlueVipInfo
{
	//成为过蓝钻或超级会员
	public bool isBlueVip;
	public int lv; //蓝钻或超级会员等级
	public bool isYear; //年费
	public bool isSuper; //超级会员

	public QQBlueVipInfo ()
	{
	}

	public QQBlueVipInfo (bool isBlueVip, int lv, bool isYear, bool isSuper)
	{
		this.isBlueVip = isBlueVip;
		this.lv = lv;
		this.isYear = isYear;
		this.isSuper = isSuper;
	}

	public QQBlueVipInfo (ByteMessage bm)
	{
		Unpack (bm);
	}

	public void Unpack (ByteMessage bm)
	{
		byte bis = bm.readByte ();
		isBlueVip = bis.ToBool ();

		// Later bytes are read only if the first is true, in wire order: year byte, super byte,
		// then the int level; otherwise the other fields keep their previous values.
		if (isBlueVip) {
			byte mYear = bm.readByte ();
			byte mSuper = bm.readByte ();
			lv = bm.readInt ();
			isYear = mYear.ToBool ();
			isSuper = mSuper.ToBool ();
		}
	}
}
