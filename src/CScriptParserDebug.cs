/*
 * Shows the names of the assets a script parser is using in debug labels, plus a live memory
 * readout. Each write-only property copies its value straight into one serialized label, so
 * callers can push text but never read it back.
 */
using UnityEngine;

public class CScriptParserDebug : MonoBehaviour {
#region INTERFACE
	public string bg{ set{ _bg_name.text = value; } }
	public string chara{ set{ _chara_name.text = value; } }
	public string live2D_name{ set{ _live2D_name.text = value; } }
	public string live2D_action{ set{ _live2D_action_name.text = value; } }
	public string live2D_mouth{ set{ _live2D_mouth_name.text = value; } }
	public string live2D_neutral{ set{ _live2D_neutral_name.text = value; } }
	public string still{ set{ _still_name.text = value; } }
	public string image{ set{ _image_name.text = value; } }
	public string effect{ set{ _effect_name.text = value; } }
	public string se{ set{ _se_name.text = value; } }
	public string voice{ set{ _voice_name.text = value; } }
	public string bgm{ set{ _bgm_name.text = value; } }
	public string movie{ set{ _movie_name.text = value; } }
#endregion
	//UI
	[SerializeField] UILabelDebug _bg_name;
	[SerializeField] UILabelDebug _chara_name;
	[SerializeField] UILabelDebug _live2D_name;
	[SerializeField] UILabelDebug _live2D_action_name;
	[SerializeField] UILabelDebug _live2D_mouth_name;
	[SerializeField] UILabelDebug _live2D_neutral_name;
	[SerializeField] UILabelDebug _still_name;
	[SerializeField] UILabelDebug _image_name;
	[SerializeField] UILabelDebug _effect_name;
	[SerializeField] UILabelDebug _se_name;
	[SerializeField] UILabelDebug _voice_name;
	[SerializeField] UILabelDebug _bgm_name;
	[SerializeField] UILabelDebug _movie_name;
	[SerializeField] UILabelDebug _memory;
	
	// Update is called once per frame
	void Update () {
		// The memory label is optional. When it is assigned, it is rewritten every frame as
		// "Memory:" followed by the system memory size in megabytes and the used heap size in
		// bytes, joined by colons.
		if(_memory!=null){
			_memory.text = "Memory:"+SystemInfo.systemMemorySize+":"+Profiler.usedHeapSize;
		}
	}
}
