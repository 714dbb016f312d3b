/// <summary>
/// The button of a material slot: a click hands the slot's words (the material's description) to
/// OnClick.
/// </summary>
class TempMateialButton
{
    public delegate void WordsClick(string words);

    public string mWords = string.Empty;
    public WordsClick OnClick;

    public TempMateialButton(ExUIButton button)
    {
        if (button != null)
        {
            button.OnButtonClick = OnButtonClick;
        }
    }

    void OnButtonClick()
    {
        if (OnClick != null)
        {
            OnClick(mWords);
        }
    }
}
