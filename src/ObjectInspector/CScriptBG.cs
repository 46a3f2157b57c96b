/*
 * Builds the BG script command from the name, file, start and end position, scale and alpha, with
 * time fixed at 1.
 */
using UnityEngine;

public class CScriptBG : CScriptImage
{

  public override string GetCommand() {
    return "BG(name=" + this.gameObject.name + ",filename=" + filename + ",posX=" + (int)m_startPos.x + ",posY=" + (int)m_startPos.y + ",endX=" + (int)m_endPos.x + ",endY=" + (int)m_endPos.y +",scale=" + m_scale + ",endScale=" + m_endScale + ",alpha=" + m_alpha + ",endAlpha=" + m_endAlpha + ",time=1)";
  }
}
