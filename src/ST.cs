/// <summary>
/// One shared instance per type: obj is created on first use, Reset replaces it (null makes the
/// next use create a new one).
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
				s_obj = new T();
			}
			return s_obj;
		}
	}

	public static void	Reset(T pObj)
	{
		s_obj = pObj;
	}
}
