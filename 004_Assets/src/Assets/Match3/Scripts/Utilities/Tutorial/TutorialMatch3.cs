/*
 * Holds tutorial data for match-3 levels. TutorialMatch3 maps level numbers to a LevelTutorial,
 * which lists TutorialStepMatch3 steps keyed by step and number, and each step names board cells
 * as TutorialItem entries. getTutorial with force can create a missing level and a placeholder
 * step, while a level with no steps is dropped on its next lookup. TutorialCellMask is a separate
 * component that shows a marker while both its active and recording flags are set.
 */
using Math3Bridge.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Match3.Scripts.Utilities.Tutorial
{
	[Serializable]
	public class LevelTutorial
	{
		public int level;
		public List<TutorialStepMatch3> steps = new List<TutorialStepMatch3>();
		public LevelTutorial (int level)
        {
			this.level = level;
        }
		public int count { get { return steps.Count; } }
		/// <summary>
		/// Scans in reverse when removing nulls so RemoveAt does not shift entries still to be
		/// checked, then returns the first step matching both step and number.
		/// </summary>
		public TutorialStepMatch3 getStep (int step, int number, bool force = false)
        {
			TutorialStepMatch3 result = null;
			for (int i = steps.Count - 1; i >= 0; i--)
            {
				if (steps[i] == null)
                {
					steps.RemoveAt(i);
                }
            }
			foreach (TutorialStepMatch3 s in steps)
            {
				if (s.step == step && s.number == number)
                {
					return s;
                }
            }
			// With force and no match, a placeholder is appended and returned: arrow at (0.2,
			// 0.8), popup at (0.6, 0.2), and five inactive cells with id -1, four at y 5 with x 3
			// to 6 plus one at (4, 4). Without force the result is null.
			if (force)
            {
				result = new TutorialStepMatch3();
				result.step = step;
				result.number = number;
				result.reference = "TEMP_REFERENCE";
				result.arrowPosition = new Point(0.2f, 0.8f);
				result.popupPosition = new Point(0.6f, 0.2f);
				result.cells = new List<TutorialItem>();
				result.cells.Add(new TutorialItem(3, 5, -1, false));
				result.cells.Add(new TutorialItem(4, 5, -1, false));
				result.cells.Add(new TutorialItem(5, 5, -1, false));
				result.cells.Add(new TutorialItem(6, 5, -1, false));
				result.cells.Add(new TutorialItem(4, 4, -1, false));
				steps.Add(result);
            }
			return result;
        }
		/// <summary>
		/// Removes only the first matching step and returns, so duplicates stay.
		/// </summary>
		public void removeStep(int step, int number)
        {
			for (int i = 0; i < steps.Count; i++)
            {
				TutorialStepMatch3 currentStep = steps[i];
				if (currentStep.step == step && currentStep.number == number)
                {
					steps.Remove(currentStep);
					return;
                }
            }
        }
	}

	public class TutorialCellMask : MonoBehaviour
	{
		private bool _active;
		private bool _recording;
		/// <summary>
		/// Each setter refreshes activeMarker, which must be assigned before either property is
		/// set.
		/// </summary>
		public bool active
		{
			set
            {
				_active = value;
				update();
            }
			get
            {
				return _active;
            }
		}
		public bool recording
		{
			set
			{
				_recording = value;
				update();
			}
			get
			{
				return _recording;
			}
		}
		public GameObject activeMarker;
		private void update ()
        {
			// The marker is visible only when both flags are true.
			activeMarker.SetActive(_active && _recording);
        }
	}

	[Serializable]
	public class TutorialMatch3
	{
		public Dictionary<int,LevelTutorial> levels = new Dictionary<int,LevelTutorial>();
		public TutorialStepMatch3 getTutorial (int level, int step, int number, bool force = false)
        {
			TutorialStepMatch3 result = null;
			// Calling getLevel drops an empty level from the dictionary as a side effect.
			LevelTutorial levelTutorial = getLevel(level);
			// Because getLevel has already removed any empty entry, TryGetValue normally misses
			// and a fresh level is added. getStep with force then gives it a step, so it is not
			// empty on the next call.
			if (levelTutorial == null && force)
            {
				if (!levels.TryGetValue(level, out levelTutorial))
				{
					levelTutorial = new LevelTutorial(level);
					levels.Add(level, levelTutorial);
				}
            }
			if (levelTutorial != null)
            {
				result = levelTutorial.getStep(step, number, force);
            }
			return result;
        }
		/// <summary>
		/// This can leave a level with no steps, which the next getTutorial call drops.
		/// </summary>
		public void removeTutorial(int level, int step, int number)
        {
			if (levels.ContainsKey(level))
            {
				levels[level].removeStep(step, number);
            }
        }
		/// <summary>
		/// Example: level 3 present with zero steps is removed and reported as null, the same as if
		/// it were absent.
		/// </summary>
		private LevelTutorial getLevel(int number)
        {
			LevelTutorial result = null;
			if (levels.ContainsKey(number))
            {
				result = levels[number];
				if (result.count == 0)
                {
					levels.Remove(number);
					result = null;
                }
            }
			return result;
        }
	}

	[Serializable]
	public class TutorialStepMatch3
	{
		/// <summary>
		/// Static and mutable, so one instance is shared by every step.
		/// </summary>
		public static Point BOMB_POSITION = new Point(0,0);
		public List<TutorialItem> cells = new List<TutorialItem>();
		public List<int> targets = new List<int>();
		public Point arrowPosition; // x,y
		public Point popupPosition; // x,y
		public string reference; 
		public float maskScale = 1f;
		public int step;
		public int number;
		public int arrowRotation = -15;
		public Point maskPos; // x,y
		public string maskAnchor;
	}

	[Serializable]
	public class TutorialItem
	{
		/// <summary>
		/// -1 marks an unset coordinate or id; the parameterless constructor keeps those values and
		/// leaves active false.
		/// </summary>
		public int x = -1;
		public int y = -1;
		public int id = -1;
		public bool active;
		public TutorialItem() {}
		public TutorialItem(int x, int y, int id, bool active)
        {
			this.x = x;
			this.y = y;
			this.id = id;
			this.active = active;
        }
	}

}
