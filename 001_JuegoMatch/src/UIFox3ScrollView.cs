/*
 * Computes the scroll view's content bounds once and caches them. With a child named Grid, it
 * merges the widget bounds of each grid child; otherwise it measures all widgets under the scroll
 * view.
 */
using UnityEngine;

public class UIFox3ScrollView : UIScrollView
{
	// 子オブジェクトから範囲を計算する
	public override Bounds bounds
	{
		get
		{
			if( !mCalculatedBounds )
			{
				mCalculatedBounds = true;
				mTrans = transform;

				Transform trans = transform.FindChild( "Grid" );
				if( trans == null ) {
					mBounds	= NGUIMath.CalculateRelativeWidgetBounds( mTrans, mTrans );
				} else {
					// The bounds start as a zero-size box at the origin, so the result always
					// contains the local origin.
					Bounds bounds = new Bounds();
					for( int i = 0;  i < trans.childCount; i++ )
					{
						Transform child = trans.GetChild( i );

						Bounds b = NGUIMath.CalculateRelativeWidgetBounds( mTrans, child, false, false );
						bounds.Encapsulate( b );
					}
					mBounds = bounds;
				}
			}
			return mBounds;
		}
	}
}
