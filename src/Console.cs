/*
 * Builds a debug readout of frame rate and memory into the Text component on the same object. Each
 * frame, Update first calls profileStatus, which samples managed memory and garbage collection
 * state into fields, then adds up the frame rate. Once every 61 frames it formats those fields,
 * together with profiler, texture and audio totals in megabytes, and replaces the text.
 */
using System.Text;
using SylaRiaFramework;
using UnityEngine;
using UnityEngine.UI;

public class Console : MonoBehaviour {

	public const int SIZE_KB = 1024;
	public const int SIZE_MB = SIZE_KB * SIZE_KB;

	Text TM;

	int fpsCnt;
	float fps;
	float fpsSum;
	float fpsAve;

	long m_UsedMemSize = 0;
	long m_MaxUsedMemSize = 0;
	long m_CollectMemSize = 0;

	float m_LastCollectTime = 0;

	float m_LastCollectNum = 0;
	float m_CollectDeltaTime = 0;
	float m_LastCollectDeltaTime = 0;
	float m_LastAllocSet = -9999;
	long m_AllocRate = 0;
	long m_LastAllocMemSize = 0;

	// Use this for initialization
	void Start () {
		TM = GetComponent<Text>();
		fpsCnt = 0;
		fps = 0;
		fpsSum = 0;
		fpsAve = 0;
	}
	
	string data;

	// Update is called once per frame
	void Update () {
		StringBuilder sb = new StringBuilder();

		profileStatus();

		// The instantaneous rate comes from the last frame's duration. The frame that triggers the
		// report is not added to the sum, so the average covers the 60 frames before it.
		fps = 1 / Time.deltaTime;
		fpsCnt++;

		if (fpsCnt > 60) {
			fpsAve = fpsSum / 60;
			fpsCnt = 0;
			fpsSum = 0;


			sb.AppendLine( fpsAve.ToString( "0.000" ) + " FPS ave");
			sb.AppendLine( "UsedMem:" + (m_UsedMemSize / (float)SIZE_MB).ToString( "0.00" ) + "MB");
			sb.AppendLine( "MAXUsedMem:" + (m_MaxUsedMemSize / (float)SIZE_MB).ToString( "0.00" ) + "MB");

			sb.AppendLine( "UsedProgHeap:" + ( UnityEngine.Profiler.usedHeapSize / (float)SIZE_MB).ToString("0.00") + "MB" );
			sb.AppendLine( "MonoUsed:" + ( UnityEngine.Profiler.GetMonoUsedSize() / (float)SIZE_MB).ToString("0.00") + "MB" );
			sb.AppendLine( "MonoHeap:" + ( UnityEngine.Profiler.GetMonoHeapSize() / (float)SIZE_MB).ToString("0.00") + "MB" );
			sb.AppendLine( "TotalAllocMem:" + ( UnityEngine.Profiler.GetTotalAllocatedMemory() / (float)SIZE_MB).ToString("0.00") + "MB" );

			sb.AppendLine( "TextureSizeOnMem:" + ( Util.texAmountSize / (float)SIZE_MB).ToString("0.00") + "MB" );
			sb.AppendLine( "audioSizeOnMem:"+( SoundManager.soundAmountSize / (float)SIZE_MB).ToString("0.00") +"MB" );

			sb.AppendLine( "CollectMemSize:" + m_CollectMemSize);
			sb.AppendLine( "CollectDeltaTime:" + m_CollectDeltaTime + "/" + m_LastCollectDeltaTime);
			sb.AppendLine( "AllocRate:" + m_AllocRate );

			TM.text = sb.ToString();
		} else {
			fpsSum += fps;
		}
	}

	void profileStatus()
	{
		int collectCount = System.GC.CollectionCount (0);


		// A change in the generation-0 collection count marks a new collection. The memory reading
		// kept from the previous call becomes CollectMemSize, the size last seen before it.
		if (m_LastCollectNum != collectCount) {
			m_LastCollectNum = collectCount;

			m_CollectDeltaTime = Time.realtimeSinceStartup - m_LastCollectTime;
			m_LastCollectTime = Time.realtimeSinceStartup;
			m_LastCollectDeltaTime = Time.deltaTime;

			m_CollectMemSize = m_UsedMemSize;
		}
		m_UsedMemSize = System.GC.GetTotalMemory (false);

		if (m_UsedMemSize > m_MaxUsedMemSize) {
			m_MaxUsedMemSize = m_UsedMemSize;
		}

		// Sampled at most every 0.3 s of real time. The -9999 start value makes the first call
		// sample at once, so the first rate is the whole used size.
		if (Time.realtimeSinceStartup - m_LastAllocSet > 0.3f) {
			//? 差分を取るとマイナスになることがある。理由未調査
			long sa = m_UsedMemSize - m_LastAllocMemSize;

			m_LastAllocMemSize = m_UsedMemSize;
			m_LastAllocSet = Time.realtimeSinceStartup;

			if (sa >= 0) {
				m_AllocRate = sa;
			}
		}
	}
}
