/*
 * Presents trainer and music volume as one master level, the larger of the two, and rescales both
 * when the master moves so that their ratio is kept. ScaleVolumeLevels changes only the in-memory
 * settings. CommitVolumeLevels must be called afterwards to persist them.
 */
using fenreVio.Mathematics;
using System;

namespace Wolf.Core.Media.Services
{
	public class MasterVolumeMixerService : IMasterVolumeMixerService
	{
		private readonly IMediaSettings mediaSettings;

		private float TrainerVolume => mediaSettings?.TrainerVolume ?? 0;
		private float MusicVolume => mediaSettings?.MusicVolume ?? 0;

		public float UserDisplayedMasterVolume => Math.Max(TrainerVolume, MusicVolume);

		public MasterVolumeMixerService(IMediaSettings mediaSettings)
		{
			this.mediaSettings = mediaSettings;
		}

		/// <summary>
		/// Example: trainer 0.8, music 0.4, master 0.5 gives trainer 0.5 and music 0.5 × 0.5 =
		/// 0.25. Equal levels both take the master, and a channel at zero stays at zero. Each ratio
		/// is computed before the first update because that update changes the volume it is based
		/// on.
		/// </summary>
		public void ScaleVolumeLevels(float masterLevel)
		{
			if (TrainerVolume.Equals(MusicVolume))
			{
				UpdateTrainerVolume(masterLevel);
				UpdateMusicVolume(masterLevel);
			}
			else if (MusicVolume.Equals(0) && TrainerVolume > 0)
			{
				UpdateTrainerVolume(masterLevel);
			}
			else if (TrainerVolume.Equals(0) && MusicVolume > 0)
			{
				UpdateMusicVolume(masterLevel);
			}
			else if (TrainerVolume > MusicVolume)
			{
				var musicScaleFactor = MusicVolume / TrainerVolume;
				UpdateTrainerVolume(masterLevel);
				UpdateMusicVolume(masterLevel * musicScaleFactor);
			}
			else if (MusicVolume > TrainerVolume)
			{
				var trainerScaleFactor = TrainerVolume / MusicVolume;
				UpdateMusicVolume(masterLevel);
				UpdateTrainerVolume(masterLevel * trainerScaleFactor);
			}
		}

		private void UpdateTrainerVolume(float level)
		{
			// Clamped to 0..1, and false defers persistence to CommitVolumeLevels.
			mediaSettings?.UpdateTrainerVolume(MathUtils.Clamp(level, 0, 1), false);
		}

		private void UpdateMusicVolume(float level)
		{
			mediaSettings?.UpdateMusicVolume(MathUtils.Clamp(level, 0, 1), false);
		}

		public void CommitVolumeLevels()
		{
			mediaSettings?.UpdateTrainerVolume(TrainerVolume, true);
			mediaSettings?.UpdateMusicVolume(MusicVolume, true);
		}
	}
}
