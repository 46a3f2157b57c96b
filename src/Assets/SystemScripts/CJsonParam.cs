/*
 * Turns a JSON string into a hashtable through CJsonmap and copies six known keys into a struct.
 * Each cast needs the value to be exactly that type, so a missing key or a non-int number throws.
 */
using UnityEngine;
using System.Collections;

public class CJsonParam {

	public static CJsonParam.stUVData GetUVData(string _json)
	{
		Hashtable table = CJsonmap.getData(_json);
		
		return new CJsonParam.stUVData(){
			type = (string)table["type"],//ボタンルート,群/ボタン種類
			image_type = (string)table["image_type"],//tex
			uv_x = (int)table["UV_X"],
			uv_y = (int)table["UV_Y"],
			uv_w  = (int)table["UV_W"],
			uv_h = (int)table["UV_H"],

		};
	}


	public struct stUVData
	{
		public string type;
		public string image_type;

		public int uv_x;
		public int uv_y;
		public int uv_w;
		public int uv_h;


		public override string ToString() {
			return "ImageData type " + type + " image_type " + image_type + " uv " + uv_x + " " + uv_y + " " + uv_w + " " + uv_h;
		}
	}
}
