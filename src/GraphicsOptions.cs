/*
 * Keeps three player settings (render quality, AI camera type and AI camera minimum distance) in
 * PlayerPrefs, shows them on three sliders and applies them to QualitySettings, the world and its
 * AI camera. LoadOptions must run first: it stores the world reference, restores each value or
 * uses its default, pushes the values to the UI and engine, and writes them back. Each slider
 * callback then copies one changed value into its field and applies it. A shared flag stops the
 * callbacks from reacting while values are being set in code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System;

#region GraphicsOptions

public class GraphicsOptions : MonoBehaviour
{

	private int m_nQualityLevel;

	private Types.AICameraType m_AICameraType;

	private int m_nAICameraMinDistance = 70;

	public PanelOptionsDialog PanelOptionsDialog;

	/// <summary>
	/// True while LoadOptions or a slider callback is writing values; setting a slider's value in
	/// code can fire its change callback, and this flag makes that nested call return at once.
	/// </summary>
	private bool bIsLoadingOptionsPrefs = false;


	public Slider SliderQuality;

	public Slider SliderAICameraType;

	public Slider SliderAICameraMinDistance;

	public Text Text_DistanceValue;

	/// <summary>
	/// One render pipeline asset per quality level, indexed by the level itself, so level 2 selects
	/// element 2; the array needs an entry for every level the slider can reach.
	/// </summary>
	public RenderPipelineAsset[] aRenderPipelineAssets;

	private World world;

	public void AudioButtonClick()
	{
		world.GameUI.AudioButtonClick();
	}


	public void SaveOptions()
	{
		PlayerPrefs.SetInt("QualityLevel", m_nQualityLevel);
		PlayerPrefs.SetInt("AICameraType", (int)m_AICameraType);
		PlayerPrefs.SetInt("AICameraMinDistance", m_nAICameraMinDistance);

		PlayerPrefs.Save();
	}

	public void LoadOptions(World _world)
	{
		world = _world;

		bIsLoadingOptionsPrefs = true;
		if (PlayerPrefs.HasKey("QualityLevel"))
			m_nQualityLevel = PlayerPrefs.GetInt("QualityLevel");
		else
			m_nQualityLevel = 0;

		if (PlayerPrefs.HasKey("AICameraType"))
			m_AICameraType = (Types.AICameraType)PlayerPrefs.GetInt("AICameraType");
		else
			m_AICameraType = Types.AICameraType.MapBased;

		if (PlayerPrefs.HasKey("AICameraMinDistance"))
			m_nAICameraMinDistance = PlayerPrefs.GetInt("AICameraMinDistance");
		else
			m_nAICameraMinDistance = 70;

		SliderQuality.value = m_nQualityLevel;
		SliderAICameraType.value = (int)m_AICameraType;
		SliderAICameraMinDistance.value = m_nAICameraMinDistance;

		Text_DistanceValue.text = m_nAICameraMinDistance.ToString() + " m";

		QualitySettings.SetQualityLevel(m_nQualityLevel);
		QualitySettings.renderPipeline = aRenderPipelineAssets[m_nQualityLevel];
		world.SetQualityLevel(m_nQualityLevel);

		if (world.AICam != null)
		{
			world.AICam.SetAICameraType(m_AICameraType);
			world.AICam.SetAICameraMinDistance(m_nAICameraMinDistance);
		}

		// Writes the resolved values back, so any default used for a missing key is persisted.
		SaveOptions();

		bIsLoadingOptionsPrefs = false;
	}

	public void SliderQualityChange()
	{
		if (bIsLoadingOptionsPrefs)
			return;

		bIsLoadingOptionsPrefs = true;
		// Any exception is caught and ignored, so the flag below is reset either way.
		try
		{
			m_nQualityLevel = (int)SliderQuality.value;

			QualitySettings.SetQualityLevel(m_nQualityLevel);
			QualitySettings.renderPipeline = aRenderPipelineAssets[m_nQualityLevel];
			world.SetQualityLevel(m_nQualityLevel);

			SaveOptions();
		}
		catch (Exception)
		{
		}

		bIsLoadingOptionsPrefs = false;
	}


	public void SliderAICameraTypeChanged()
	{
		if (bIsLoadingOptionsPrefs)
			return;

		bIsLoadingOptionsPrefs = true;
		try
		{
			m_AICameraType = (Types.AICameraType)SliderAICameraType.value;

			if (world.AICam != null)
				world.AICam.SetAICameraType(m_AICameraType);

			SaveOptions();
		}
		catch (Exception)
		{
		}

		bIsLoadingOptionsPrefs = false;
	}


	public void SliderAICameraMinDistanceChanged()
	{
		if (bIsLoadingOptionsPrefs)
			return;

		bIsLoadingOptionsPrefs = true;
		try
		{
			m_nAICameraMinDistance = (int)SliderAICameraMinDistance.value;

			Text_DistanceValue.text = m_nAICameraMinDistance.ToString() + " m";

			if (world.AICam != null)
				world.AICam.SetAICameraMinDistance(m_nAICameraMinDistance);
		}
		catch (Exception)
		{
		}

		bIsLoadingOptionsPrefs = false;
	}



}
#endregion
