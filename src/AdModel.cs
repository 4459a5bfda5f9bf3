/*
 * Holds settable state for an ad: whether it is loaded, whether it is a red-envelope ad or a
 * channel ad, and an SDK info string.
 */
using UnityEngine;

public class AdModel
{
    private bool m_IsRedEnvelope;

    private bool m_IsChannel;

    private bool m_IsLoad;

    /// <summary>
    /// Starts as an empty string rather than null, so readers get an empty string until a value is
    /// set.
    /// </summary>
    private string m_SDKInfo = "";

    public bool IsLoad
    {
        get
        {
            return m_IsLoad;
        }
        set
        {
            m_IsLoad = value;
        }
    }
    public bool IsRedEnvelope
    {
        get
        {
            return m_IsRedEnvelope;
        }
        set
        {
            m_IsRedEnvelope = value;
        }
    }

    public bool IsChannel
    {
        get
        {
            return m_IsChannel;
        }
        set
        {
            m_IsChannel = value;
        }
    }

    public string SDKInfo
    {
        get
        {
            return m_SDKInfo;
        }
        set
        {
            m_SDKInfo = value;
        }
    }
}
