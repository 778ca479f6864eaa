/*
 * Static helpers used across the game. Transform and SpriteRenderer edits copy the local position,
 * scale or color, change the chosen fields and assign the copy back, because these properties
 * return value-type copies. Easing steps, percentage and windowed lottery rolls, and shuffles all
 * draw from GlobalData.Get().getRandom. JSONObject readers fall back to a default when the key is
 * missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Util{

	static Util(){

	}

	public static void move(GameObject _target,float _x,float _y){


		Vector3 pos = _target.transform.localPosition;
		pos.x += _x;
		pos.y += _y;
		
		_target.transform.localPosition = pos;
		
	}


	public static void move_x(GameObject _target,float _x){


		Vector3 pos = _target.transform.localPosition;
		pos.x += _x;
		
		_target.transform.localPosition = pos;

	}

	public static void move_y(GameObject _target,float _y){


		Vector3 pos = _target.transform.localPosition;
		pos.y += _y;
		
		_target.transform.localPosition = pos;

	}


	public static void set_xy(this GameObject _target,float _x,float _y){
		
		
		Vector3 pos = _target.transform.localPosition;
		pos.x = _x;
		pos.y = _y;
		
		_target.transform.localPosition = pos;
		
	}

	public static void set_x(this GameObject _target,float _x){
		
		
		Vector3 pos = _target.transform.localPosition;
		pos.x = _x;
		
		_target.transform.localPosition = pos;
		
	}

	public static void set_y(this GameObject _target,float _y){
		
		
		Vector3 pos = _target.transform.localPosition;
		pos.y = _y;
		
		_target.transform.localPosition = pos;
		
	}

	public static void set_z(GameObject _target,float _z){
		
		
		Vector3 pos = _target.transform.localPosition;
		pos.z = _z;
		
		_target.transform.localPosition = pos;
		
	}
	
	public static void set_scale(this GameObject _target,float _w,float _h){
		
		
		Vector3 scale = _target.transform.localScale;
		scale.x = _w;
		scale.y = _h;
		
		_target.transform.localScale = scale;
		
	}

	
	public static void set_scale(GameObject _target,float _w,float _h,float _z){
		
		
		Vector3 scale = _target.transform.localScale;
		scale.x = _w;
		scale.y = _h;
		scale.z = _z;
		
		_target.transform.localScale = scale;
		
	}

	public static void scale_reverse(GameObject _target){

		
		Vector3 scale = _target.transform.localScale;
		// Negating x mirrors the object horizontally, and a second call restores it.
		scale.x = -scale.x;
		_target.transform.localScale = scale;

	}

	public static void setRotation(GameObject _target,float _angle){
		
		// Replaces the whole local rotation with a Z-only angle, so a Y flip from setRevers is
		// lost.
		_target.transform.localRotation = Quaternion.Euler(0f,0f,_angle);
		
	}

	public static void setRevers(GameObject _target){
		
		_target.transform.localRotation = Quaternion.Euler(0f,180f,0f);
		
	}
	

	public static void set_alpha(SpriteRenderer _target,float _alpha){
		
		Color color = _target.color;
		color.a = _alpha;
		
		_target.color = color;
		
	}


	public static int simpleSpring(int inT,int inV,int inR){

		// Equals inV + (inT - inV) / inR, which moves inV one inR-th of the way toward inT:
		// inT=100, inV=0, inR=4 gives 100-75=25. Integer division truncates, so inT=10, inV=0,
		// inR=4 gives 10-7=3, and inR=1 returns inT at once.
		return inT-(inT-inV)*(inR-1)/inR;
		
	}

	public static float simpleSpringF(float inT,float inV,int inR){
		
		// Same step without truncation: inT=10, inV=0, inR=4 gives 2.5.
		return inT-(inT-inV)*(inR-1)/inR;
		
	}

	public static bool successCheck(int _par){
		
		// _par is a percent. 0 and 100 return without drawing, and otherwise a getRandom(0,100)
		// result below _par succeeds.
		if(_par == 0)return false;
		if(_par == 100)return true;
		
		int rand = GlobalData.Get().getRandom(0,100);
		if(rand < _par)return true;
		
		return false;
	}

	public static int getIntJsonData(JSONObject _json,string _key,int defValue=0){

		JSONObject obj = _json.GetField(_key);
		if(obj == null){
			return defValue;
		}

		string str = obj.print();
		if(str == null || str.Length == 0)return 0;
		return int.Parse(str);

	}

	public static float getFloatJsonData(JSONObject _json,string _key,float defValue=0f){
		
		JSONObject obj = _json.GetField(_key);
		if(obj == null){
			return defValue;
		}

		string str = obj.print();
		if(str == null || str.Length == 0)return 0f;
		return float.Parse(str);

	}



	public static string getStringJsonData(JSONObject _json,string _key,string defValue=""){
		
		JSONObject obj = _json.GetField(_key);
		if(obj == null){
			return defValue;
		}


		// The printed value is split on double quotes and the second piece is taken, so a printed
		// "abc" yields abc.
		string[] str = obj.print().Split('"');
		
		return str[1];
		
	}

	
	public static bool getBoolJsonData(JSONObject _json,string _key,bool defValue=false){
		
		JSONObject obj = _json.GetField(_key);
		if(obj == null){
			return defValue;
		}

		string str = obj.print();
		
		if(string.IsNullOrEmpty(str)){
			return defValue;
		}
		
		return bool.Parse(str);

	}

	public static void drawDictionary(Dictionary<string,object> _dic){

		List<string> keyList = new List<string>(_dic.Keys);
		for(int i=0;i<keyList.Count;i++){
			Debug.Log("Dic["+keyList[i]+"]="+_dic[keyList[i]].GetType());
		}
		
	}

	public static float getTargetSizeSpriteScale(Sprite sp,float size=80){

		float maxSize = sp.rect.height > sp.rect.width ? sp.rect.height : sp.rect.width;
		// Fits the sprite rect's longer side to size: a 160x40 sprite with size 80 gives 0.5.
		float scale = size/maxSize;
		return scale;

	}

	// lotteryManagement
	public static bool RandamManagementLots(int par,int rangeMax,ref int point,ref int leftValue){
				
		// The caller keeps point and leftValue between calls and starts point negative. Each call
		// claims the next par units below leftValue, and hits come from one fixed point drawn per
		// range rather than independent rolls. par >= rangeMax always hits and leaves the state
		// untouched.
		if(par >= rangeMax){
			return true;
		}

		bool res = false;
		
		if(point < 0){
			
			point = GlobalData.Get().getRandom(0,rangeMax);
			leftValue = rangeMax;
			
		}
		
		// Hits when point lies in [leftValue-par, leftValue). With rangeMax=10, par=3 and point=5,
		// leftValue 10 misses, 7 hits (4..6), and 4 and 1 miss.
		res = (leftValue-par <= point && point < leftValue)?true:false;
		
		leftValue = leftValue - par;
		
		if(leftValue <= 0){
			
			// The slice ran past zero. A hit shortens the next range by the overshoot. A miss
			// tests the overshoot as the top slice of a fresh range: leftValue -2 with a new point
			// of 9 checks 8..9 and leaves leftValue at 8.
			if(res){
				point = GlobalData.Get().getRandom(0,rangeMax+leftValue);
				leftValue = rangeMax+leftValue;
			}
			else{
				int tmpLeftVal = -leftValue;
				point = GlobalData.Get().getRandom(0,rangeMax);
				leftValue = rangeMax;
				res = (leftValue-tmpLeftVal <= point && point < leftValue)?true:false;
				leftValue = leftValue - tmpLeftVal;
			}
		}

		return res;

	}	


	//ゲームオブジェクトを指定秒数後にアクティブ化する
	public static IEnumerator DelaySetActive(GameObject go,bool activeFlg,float delay){
		// Runs only when passed to StartCoroutine, and waits scaled game time.
		yield return new WaitForSeconds (delay);
		go.SetActive (activeFlg);
	}

//	floatのListをシャッフル
	public static void Shuffle(List<float> array){

		// Each index swaps with a random index from the whole list. Empty and one-element lists
		// stay unchanged.
		for(int i=0;i<array.Count;i++){
			int r = GlobalData.Get().getRandom(0,array.Count);
			if(r != i){
				float tmpF = array[i];
				array[i] = array[r];
				array[r] = tmpF;
			}
		}
	}


//	stringのListをシャッフル
	public static void Shuffle(List<string> array){
		
		for(int i=0;i<array.Count;i++){
			int r = GlobalData.Get().getRandom(0,array.Count);
			if(r != i){
				string tmpF = array[i];
				array[i] = array[r];
				array[r] = tmpF;
			}
		}
	}

//	intのListをシャッフル
	public static void Shuffle(List<int> array){
		
		for(int i=0;i<array.Count;i++){
			int r = GlobalData.Get().getRandom(0,array.Count);
			if(r != i){
				int tmpF = array[i];
				array[i] = array[r];
				array[r] = tmpF;
			}
		}
	}
//  Base64変換
	public static string ToBase64(string s){
		return System.Convert.ToBase64String (System.Text.Encoding.UTF8.GetBytes (s));
	}
//	Base64デコード
	public static string FromBase64(string s){
		return System.Text.Encoding.UTF8.GetString (System.Convert.FromBase64String (s));
	}

	public static string bracketsDecomp(string _title){
		
		string txt = null;
		
		if(_title != null){
			
			// Takes the text between the last 【 and the last 】, so a【b】c【d】 yields d. The result
			// is null when the title or either bracket is missing.
			int sindex = _title.LastIndexOf("【");
			int eindex = _title.LastIndexOf("】");
			
			if(0 <= sindex && 0 <= eindex){
				txt = _title.Substring(sindex+1,eindex-sindex-1);
			}
		}
		
		return txt;
		
	}

	public static void MailTo(string address,string subject,string body){
		
		System.Text.StringBuilder uri = new System.Text.StringBuilder();
		
		// EscapeURL turns spaces into +, which mail clients would show literally, so they become
		// %20.
		subject = WWW.EscapeURL(subject).Replace("+","%20");
		body = WWW.EscapeURL(body).Replace("+","%20");
		
		body = body.Replace("\n","%0A%0D");
		
		
		uri.Append("mailto:");
		uri.Append(address);
		uri.Append("?subject=");
		uri.Append(subject);
		uri.Append("&body=");
		uri.Append(body);
		
		Application.OpenURL(uri.ToString());
		
	}

		
}
