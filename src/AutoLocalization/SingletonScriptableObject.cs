using UnityEngine;

namespace AutoLocalization
{
	/// <summary>
	/// One shared asset per type: loaded from Resources by the type's name on first use, or created
	/// empty when there is no such asset, then cached.
	/// </summary>
	public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
	{
		private static T _entity;

		public static T Entity
		{
			get
			{
				if (_entity == null)
				{
					_entity = Resources.Load<T>(typeof(T).Name);
				}
				if (_entity == null)
				{
					_entity = CreateInstance<T>();
				}
				return _entity;
			}
		}
	}
}
