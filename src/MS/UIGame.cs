/*
 * A UI panel whose Open only passes its arguments on to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
	public class UIGame : UIBase
	{
		public override void Open(params object[] args)
        {
            base.Open(args);
        }
	}
}
