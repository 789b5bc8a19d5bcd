/// <summary>
/// Wraps a single question string as a serializable entry, empty until set.
/// </summary>
[System.Serializable]
public class QuestionList {
    public string Question;

    public QuestionList () {
        Question = string.Empty;
    }
}
