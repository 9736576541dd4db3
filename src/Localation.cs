/// <summary>
/// Game text. Mission_Text is indexed by MissionConditionType; {0} is the amount.
/// </summary>
public static class Localation
{
    public static string[] Mission_Text = new string[]
    {
        "条件なし（{0}）",
        "フルーツを{0}個食べよう！",
        "クッキーを{0}個食べよう！",
        "パワークッキーを{0}個食べよう！",
        "ゴーストを{0}匹食べよう！",
        "にげるフルーツを{0}個つかまえよう！",
        "メロンを{0}個食べよう！",
        "プレゼントを{0}個あつめよう！",
        "バナナを{0}本食べよう！",
    };
}
