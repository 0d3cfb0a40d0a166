// Stand-in for Unity's EventSystem: current is the first enabled one in the scene (null when none); no pointer is ever over the UI, nothing is selected.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> _systems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				_systems.RemoveAll(s => s == null);
				return _systems.Count > 0 ? _systems[0] : null;
			}
		}

		public GameObject currentSelectedGameObject
		{
			get { return null; }
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		internal override void EngineEnable()
		{
			if (!_systems.Contains(this))
			{
				_systems.Add(this);
			}
		}

		internal override void EngineDisable()
		{
			_systems.Remove(this);
		}
	}
}
