public class M3ItemBase
{
    protected int type;

    /// <summary>
    /// Setting the same value does nothing; others are clamped to 0..9 and then OnTypeChange runs.
    /// </summary>
    public int Type
    {
        get
        {
            return type;
        }

        set
        {
            if (type == value)
                return;

            if (value < 0)
                value = 0;

            if (value > 9)
                value = 9;

            type = value;
            OnTypeChange(type);
        }
    }

    protected virtual void OnTypeChange(int nType)
    {
    }
}
