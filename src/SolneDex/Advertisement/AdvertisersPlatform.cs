/*
 * Maps ad network names to int enum values and back; NameToType accepts only exact, case-sensitive
 * member names and returns None for anything else.
 */
using UnityEngine;
using System;

namespace SolneDex.Advertisement
{
	public class AdvertisersPlatform
	{
		public enum Name :int
		{
			start =0,
			mq=0,
			admob,
			inmobi,
			vungle,
			unity,
			facebook,
			gdtmobAdv,
			chartboost,
			mobilecore,
			self,
			end,
			None =11
		};

		public static Name NameToType(string name)
		{
			if(!Enum.IsDefined(typeof(Name),name))
			{
				return Name.None;
			}
			return (Name)Enum.Parse(typeof(Name),name);
		}

		public static string TypeToName(Name type)
		{
			return type.ToString();
		}
	}
}
