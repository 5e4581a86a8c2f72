// Stand-in for UMA's character data (UMAData and its recipe, slots, overlays, races, DNA, the asset libraries): plain data, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UMA
{
	public class UMAGeneratorBase : MonoBehaviour { }
	public class UMAContext : MonoBehaviour { }

	public class SlotLibrary : MonoBehaviour
	{
		/// <summary>
		/// Any name gives a slot here, while UMA's SlotLibrary throws for a slot name it does not
		/// hold.
		/// </summary>
		public SlotData InstantiateSlot(string name) { return new SlotData { slotName = name }; }
	}

	public class OverlayLibrary : MonoBehaviour
	{
		public OverlayData InstantiateOverlay(string name) { return InstantiateOverlay(name, Color.white); }
		public OverlayData InstantiateOverlay(string name, Color color) { return new OverlayData { overlayName = name, colors = new[] { color } }; }
	}

	public class RaceLibrary : MonoBehaviour
	{
		/// <summary>
		/// Any name gives a race here, while UMA's RaceLibrary returns null for a race name it does
		/// not hold.
		/// </summary>
		public RaceData GetRace(string name) { return new RaceData { raceName = name }; }
	}

	public class RaceData { public string raceName; }

	public class OverlayData
	{
		public string overlayName;
		public Color[] colors;
		public Color GetColor(int channel) { return colors[channel]; }
	}

	public class SlotData
	{
		public string slotName;
		List<OverlayData> overlays = new List<OverlayData>();

		public void AddOverlay(OverlayData overlay) { overlays.Add(overlay); }
		public OverlayData GetOverlay(int index) { return index >= 0 && index < overlays.Count ? overlays[index] : null; }
		public OverlayData GetOverlay(string name) { return overlays.Find(o => o.overlayName == name); }
		public List<OverlayData> GetOverlayList() { return overlays; }
		public void SetOverlayList(List<OverlayData> list) { overlays = list; }
		public void RemoveOverlay(params string[] names) { overlays.RemoveAll(o => names.Contains(o.overlayName)); }
		public void SetOverlayColor(Color color, params string[] names)
		{
			foreach (OverlayData o in overlays)
				if (names.Contains(o.overlayName)) o.colors[0] = color;
		}
	}

	public abstract class UMADnaBase { }

	public class UMADnaHumanoid : UMADnaBase
	{
		public float armWidth = 0.5f, forearmWidth = 0.5f, legsSize = 0.5f, lowerMuscle = 0.5f, lowerWeight = 0.5f,
			height = 0.5f, waist = 0.5f, upperMuscle = 0.5f, upperWeight = 0.5f, headSize = 0.5f;
	}

	public class UMADnaTutorial : UMADnaBase { }

	public class UMAData : MonoBehaviour
	{
		public UMARecipe umaRecipe = new UMARecipe();
		public UMAGeneratorBase umaGenerator;
		public bool isMeshDirty, isTextureDirty, isShapeDirty;
		bool dirty;

		// Asks for a rebuild from the recipe; there is nothing to draw, so the next Update just clears the flags.
		public void Dirty() { dirty = true; }

		void Update()
		{
			if (dirty) dirty = isMeshDirty = isTextureDirty = isShapeDirty = false;
		}

		[Serializable]
		public class UMARecipe
		{
			public RaceData raceData;
			public SlotData[] slotDataList = new SlotData[0];
			internal List<UMADnaBase> dna = new List<UMADnaBase>();

			public void SetRace(RaceData race) { raceData = race; }
			public SlotData GetSlot(int index) { return index >= 0 && index < slotDataList.Length ? slotDataList[index] : null; }
			public void AddDna(UMADnaBase umaDna) { dna.Add(umaDna); }
			public T GetDna<T>() where T : UMADnaBase { return dna.OfType<T>().FirstOrDefault(); }
		}
	}
}
