// Stand-in for UMA's recipe assets (UMARecipeBase, UMATextRecipe): the recipe is kept as a JSON string.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;

namespace UMA
{
	public abstract class UMARecipeBase : ScriptableObject
	{
		public abstract void Load(UMAData.UMARecipe umaRecipe, UMAContext context);
		public abstract void Save(UMAData.UMARecipe umaRecipe, UMAContext context);
	}

	public class UMATextRecipe : UMARecipeBase
	{
		public string recipeString;

		// {"race":"HumanMale","slots":[{"name":..,"overlays":[{"name":..,"colors":[[r,g,b,a]]}]} or null,..],"dna":{"UMADnaHumanoid":{"height":0.5,..}}}
		public override void Save(UMAData.UMARecipe umaRecipe, UMAContext context)
		{
			JsonObject dna = new JsonObject();
			foreach (UMADnaBase d in umaRecipe.dna)
				dna[d.GetType().Name] = new JsonObject(d.GetType().GetFields().Select(f => KeyValuePair.Create(f.Name, (JsonNode)(float)f.GetValue(d))));
			recipeString = new JsonObject
			{
				["race"] = umaRecipe.raceData?.raceName,
				["slots"] = new JsonArray(umaRecipe.slotDataList.Select(s => s == null ? null : (JsonNode)new JsonObject
				{
					["name"] = s.slotName,
					["overlays"] = new JsonArray(s.GetOverlayList().Select(o => (JsonNode)new JsonObject
					{
						["name"] = o.overlayName,
						["colors"] = new JsonArray(o.colors.Select(c => (JsonNode)new JsonArray(c.r, c.g, c.b, c.a)).ToArray())
					}).ToArray())
				}).ToArray()),
				["dna"] = dna
			}.ToJsonString();
		}

		/// <summary>
		/// The context is ignored here, while UMA's Load looks slots, overlays and races up in the
		/// context's libraries.
		/// </summary>
		public override void Load(UMAData.UMARecipe umaRecipe, UMAContext context)
		{
			try
			{
				JsonNode json = JsonNode.Parse(recipeString);
				SlotData[] slots = json["slots"].AsArray().Select(s => s == null ? null : ReadSlot(s)).ToArray();
				List<UMADnaBase> dna = new List<UMADnaBase>();
				foreach (var d in json["dna"].AsObject())
				{
					UMADnaBase umaDna = (UMADnaBase)Activator.CreateInstance(typeof(UMADnaBase).Assembly.GetType("UMA." + d.Key, true));
					foreach (var v in d.Value.AsObject()) umaDna.GetType().GetField(v.Key).SetValue(umaDna, (float)v.Value);
					dna.Add(umaDna);
				}
				umaRecipe.raceData = new RaceData { raceName = (string)json["race"] };
				umaRecipe.slotDataList = slots;
				umaRecipe.dna = dna;
			}
			catch (Exception e)
			{
				Debug.LogError("UMATextRecipe: cannot read the recipe (" + e.Message + "), using a default one");
				umaRecipe.raceData = new RaceData { raceName = "HumanMale" };
				umaRecipe.slotDataList = new SlotData[0];
				umaRecipe.dna = new List<UMADnaBase> { new UMADnaHumanoid() };
			}
		}

		static SlotData ReadSlot(JsonNode s)
		{
			SlotData slot = new SlotData { slotName = (string)s["name"] };
			foreach (JsonNode o in s["overlays"].AsArray())
				slot.AddOverlay(new OverlayData { overlayName = (string)o["name"], colors = o["colors"].AsArray().Select(c => new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3])).ToArray() });
			return slot;
		}
	}
}
