/// <summary>
/// Plain holder; nothing checks that Title or ViewObject is set.
/// </summary>
public class ViewEntry    // 해당 컴포넌트 클래스
{
    // Json 파일 속 컴포넌트별 데이터
    public string Title;
    // 컴포넌트 원본 오브젝트
    public UnityEngine.GameObject ViewObject;
}
