/// <summary>
/// One shared instance per type: obj is created on first use, Reset replaces it (null makes the
/// next use create a new one). A Reset made while the constructor runs (a loader such as
/// UserProgressData's, which hands over what it read from the save file) is kept.
/// </summary>
public static class ST<T> where T : class, new()
{
	static T	s_obj = null;

	public static T	obj
	{
		get
		{
			if (s_obj == null)
			{
				T made = new T();
				if (s_obj == null)
					s_obj = made;
			}
			return s_obj;
		}
	}

	public static void	Reset(T pObj)
	{
		s_obj = pObj;
	}
}
