using System;
using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// On the root of every block prefab. Its Tokens (in hierarchy order) make its stretch of
	/// track, starting at the root and heading along its forward; anchors are its exits, anchor 0
	/// being where the next block's root goes (the end of the last token when none is set). Its
	/// layers are the NeverendingBlockObjects inside it, by the names in data.layers.
	/// </summary>
	public class NeverendingBlock<W, E, BD> : MonoBehaviour where BD : NeverendingBlockData<W, E>
	{
		public BD data;
		public Transform[] anchors;

		[NonSerialized] public NeverendingBlock<W, E, BD> prevBlockInBranch;
		[NonSerialized] public int lastAnchorIndex;

		[NonSerialized] protected int activeConfiguration = -1;

		[NonSerialized] internal NeverendingBlock<W, E, BD> prefab;
		[NonSerialized] private E environment;
		[NonSerialized] private float beginTrackPosition;
		[NonSerialized] private int configurationFlags;
		[NonSerialized] private Token[] tokens;
		[NonSerialized] private float length;
		[NonSerialized] private List<GameObject>[] layerObjects;

		internal Token[] Tokens
		{
			get { Cache(); return tokens; }
		}

		internal float Length
		{
			get { Cache(); return length; }
		}

		internal int ConfigurationFlags
		{
			get { return configurationFlags; }
		}

		public int GetActiveConfigurationIndex()
		{
			return activeConfiguration;
		}

		/// <summary>
		/// The environment of the branch when the block was placed.
		/// </summary>
		public E GetActiveEnvironment()
		{
			return environment;
		}

		public float GetBeginTrackPosition()
		{
			return beginTrackPosition;
		}

		public float GetMaxEndTrackPosition()
		{
			return beginTrackPosition + Length;
		}

		public void GetAnchor(int index, ref Vector3 position, ref Quaternion rotation)
		{
			if (anchors != null && index < anchors.Length)
			{
				position = anchors[index].position;
				rotation = anchors[index].rotation;
				return;
			}
			Token last = Tokens[tokens.Length - 1];
			Vector3 tangent = Vector3.zero;
			last.TokenToWorld(1.0f, 0.0f, ref position, ref tangent);
			rotation = last.GetEndRotation();
		}

		/// <summary>
		/// Shows the configuration's layers and hides the others; a configuration the data does not
		/// hold shows nothing more.
		/// </summary>
		public virtual void SetupForConfiguration(int confIndex, int prevBlockFlags)
		{
			activeConfiguration = confIndex;
			configurationFlags = 0;
			if (confIndex < 0 || data.configurations == null || confIndex >= data.configurations.Length)
				return;
			NeverendingBlockConf conf = data.configurations[confIndex];
			configurationFlags = conf.flags;
			for (int i = 0; i < Layers.Length; ++i)
				SetLayerActive(i, conf.layers != null && Array.IndexOf(conf.layers, i) >= 0);
		}

		public void ShowLayer(int layerIndex)
		{
			ShowLayer(layerIndex, prevBlockInBranch != null ? prevBlockInBranch.configurationFlags : 0);
		}

		public virtual void ShowLayer(int layerIndex, int prevBlockFlags)
		{
			SetLayerActive(layerIndex, true);
		}

		public void HideLayer(int layerIndex)
		{
			SetLayerActive(layerIndex, false);
		}

		public bool IsLayerVisible(int layerIndex)
		{
			if (layerIndex < 0 || layerIndex >= Layers.Length)
				return false;
			foreach (GameObject go in layerObjects[layerIndex])
				if (go.activeSelf)
					return true;
			return false;
		}

		/// <summary>
		/// The block leaves the track: every layer hidden, no configuration, no links.
		/// </summary>
		protected virtual void ResetBlock()
		{
			for (int i = 0; i < Layers.Length; ++i)
				SetLayerActive(i, false);
			activeConfiguration = -1;
			configurationFlags = 0;
			prevBlockInBranch = null;
			lastAnchorIndex = 0;
			beginTrackPosition = 0.0f;
		}

		protected void Awake()
		{
			Cache();
		}

		internal void Attach(float begin, E env, int confIndex)
		{
			beginTrackPosition = begin;
			environment = env;
			activeConfiguration = confIndex;
		}

		internal void Release()
		{
			ResetBlock();
		}

		List<GameObject>[] Layers
		{
			get { Cache(); return layerObjects; }
		}

		void SetLayerActive(int layerIndex, bool active)
		{
			if (layerIndex < 0 || layerIndex >= Layers.Length)
				return;
			foreach (GameObject go in layerObjects[layerIndex])
				go.SetActive(active);
		}

		// Also run before the first activation: the track places an inactive block.
		void Cache()
		{
			if (tokens != null)
				return;
			tokens = GetComponentsInChildren<Token>(true);
			length = 0.0f;
			foreach (Token token in tokens)
				length += token.Length;
			string[] names = data.layers ?? new string[0];
			layerObjects = new List<GameObject>[names.Length];
			for (int i = 0; i < names.Length; ++i)
				layerObjects[i] = new List<GameObject>();
			foreach (NeverendingBlockObject obj in GetComponentsInChildren<NeverendingBlockObject>(true))
			{
				int i = Array.IndexOf(names, obj.layer);
				if (i >= 0)
					layerObjects[i].Add(obj.gameObject);
			}
		}
	}
}
