using System;
using UnityEngine;
public class IgnoreMonoBehaviour {

/**
	 * 获取字符串的长度，如果有中文，则每个中文字符计为2位
	 * @param str 指定的字符串
	 * @return 字符串的长度（中文字符计2个）
	 */

  public static int getStringLength(string str){
    if(str.Equals(String.Empty)){
      return 0;
    }
    int valueLength = 0;
    System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
    byte[] bytes =  asciiEncoding.GetBytes(str);
    for(int i = 0; i <= bytes.Length - 1; i++) { 
      if(bytes[i] == 63){
        valueLength +=2;
      }else{
        valueLength += 1;
      }
    }
    return valueLength;
  }
}
