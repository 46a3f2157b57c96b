/*
 * Shows the logo for a fixed number of updates, then fades to the rules scene if no player id is
 * saved, otherwise to the opening movie.
 */
using UnityEngine;

public class CSceneLogo : CSceneBase
{
	private const int LOGO_WAIT_FRAME = 120;

	private int m_LogoWaitFrameCount;


	protected override void _Start()
	{
		m_LogoWaitFrameCount = 0;
	}
	
	protected override void _Update()
	{
		m_LogoWaitFrameCount++;
		
		// The counter starts at 0 and is incremented first, so the switch happens on the 121st
		// update.
		if(m_LogoWaitFrameCount > LOGO_WAIT_FRAME)
		{
			//データがなかったら規約
			//あったらOPMovieに飛ぶ
			int pid = CSaveLoadManager.LoadInt("pid", false);
			if(pid == CSaveLoadManager.GetErrorCode() || pid == 0){
				m_csmanager.NextSceneFadeAnime("Rule");
			} else {
				m_csmanager.NextSceneFadeAnime("OPMovie");
			}
		}
	}
}
