/// <summary> 도전(서바이벌) 첫 완료 상태 - NEW: 아직, OPEN: 완료 후 열림 </summary>
public enum ClassUserWelcomeSurvivalState
{
	NEW,
	OPEN,
}
