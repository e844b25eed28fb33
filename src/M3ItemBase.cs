public class M3ItemBase
{
    protected int type;

    /// <summary>
    /// Values are clamped to 0..9; the same type again does nothing, others run OnTypeChange.
    /// </summary>
    public int Type
    {
        get
        {
            return type;
        }

        set
        {
            if (value < 0)
                value = 0;

            if (value > 9)
                value = 9;

            if (type == value)
                return;

            type = value;
            OnTypeChange(type);
        }
    }

    protected virtual void OnTypeChange(int nType)
    {
    }
}
