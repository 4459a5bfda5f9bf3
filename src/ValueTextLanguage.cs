/*
 * Fills a Text component from a per-language template and puts Value into a brace-delimited slot.
 * Start caches the Text and renders once. SetValue stores a new value and renders again through
 * changeTxt, which picks the template for the current LanguageManager language and passes it to
 * doChange.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ValueTextLanguage : MonoBehaviour
{
    public string Value = "";
    private Text m_text;
    private string m_DefaultTxt = "";

    public string m_ChineseTxt = "";

    public string m_EnglishTxt = "";

    public string m_EstonianTxt = "";

    public string m_FrenchTxt = "";

    public string m_GermanTxt = "";

    void Start()
    {
        m_text = this.gameObject.GetComponent<Text>();
        if (m_text != null)
        {
            m_DefaultTxt = m_text.text;
        }
        changeTxt();
        InitEventListener();
    }

    /// <summary>
    /// If this is called before Start runs, the value is kept but nothing is drawn, since the Text
    /// is not yet cached.
    /// </summary>
    public void SetValue(string value)
    {
        Value = value;
        changeTxt();
    }
    void OnDestroy()
    {
        RemoveEventListener();
    }

    public  void InitEventListener()
    {
        if(LanguageManager.m_canChange)
        {
        }
        
    }

    private void RemoveEventListener()
    {
        if(LanguageManager.m_canChange)
        {
        }
    }
    /// <summary>
    /// Any other language leaves the text unchanged.
    /// </summary>
    public  void changeTxt()
    {
       if(LanguageManager.Instance.getLanguage() == SystemLanguage.English)
       {
            doChange(m_EnglishTxt);
       }else if(LanguageManager.Instance.getLanguage() == SystemLanguage.Chinese || LanguageManager.Instance.getLanguage() ==  SystemLanguage.ChineseSimplified || LanguageManager.Instance.getLanguage() ==  SystemLanguage.ChineseTraditional )
       {
            doChange(m_ChineseTxt);
       }else if(LanguageManager.Instance.getLanguage() == SystemLanguage.Estonian)
       {
            doChange(m_EstonianTxt);
       }else if(LanguageManager.Instance.getLanguage() == SystemLanguage.French)
       {
            doChange(m_FrenchTxt);
       }else if(LanguageManager.Instance.getLanguage() == SystemLanguage.German)
       {
            doChange(m_GermanTxt);
       }
    }

    private void doChange(string str)
    {
        if (str == null || str.Length <= 0)
        {
            return;
        }
        if (m_text != null)
        {
            // Splits on each brace character. For example, "Score {} pts" gives "Score ", "", "
            // pts", so the text becomes "Score " + Value + " pts". A template without braces
            // produces fewer than three parts and is ignored.
            string[] temp = str.Split("{}".ToCharArray());
            if (temp.Length > 2)
            {
                m_text.text = temp[0] + Value + temp[2];
            }
        }
    }

}
