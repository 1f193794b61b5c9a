/*
 * Forwards a named event and optional data to any handlers subscribed to EventArrived; with none,
 * nothing happens.
 */
using System;

namespace Utils
{
	/// <summary>
	/// 脚本方法绑定类，给J绑定使用.能直接与window对象关联。
	/// </summary>
	public class ScriptedMethodsBoundObject
	{
		public event Action<string, object> EventArrived;

		public void RaiseEvent(string eventName, object eventData = null)
		{
			if (EventArrived != null)
			{
				EventArrived(eventName, eventData);
			}
		}
	}

}
