/*
 * Converts one value into per-state weights for the model number given, written through the ref
 * parameters. Two-state models fill pV0 and pV1, three-state models fill all three, and model 8
 * sets a double property instead.
 */
namespace lorvenor
{
	public partial class asi
	{
		// Calculate proper valves for a given model and value
		private void calcpropvalve(int model, uint userparam, double value, ref double pV0, ref double pV1, ref double pV2)
		{
			switch (model)
			{
				case 0: // 2-state models
				case 2:
				case 3:
				case 5:
					{
						var v = value;
						if (v < 0) v = 0;
						// Values above 0.99999 snap to exactly 1 so the endpoint branch catches
						// them.
						if (v > 0.99999) v = 1;
						double v0;
						double v1;

						if (v == 0)
						{
							v0 = 0.0000001;
							v1 = 100000000;
						}
						else if (v == 1)
						{
							v0 = 100000000;
							v1 = 0.0000001;
						}
						else
						{
							// Example: value 0.3 gives v0 = 30 and v1 = 70.
							v0 = v * 100;
							if (v0 < 0.0000001) v0 = 0.0000001;
							v1 = (1 - v) * 100;
							if (v1 < 0.0000001) v1 = 0.0000001;
						}

						pV0 = v0;
						pV1 = v1;
						break;
					}

				case 4: // 3-state models
				case 6:
				case 7:
					{
						// Shifting by one maps value -1..1 onto 0..2. Any value within 0.05 of
						// zero selects state 1 alone.
						var v = 1 + value;
						if (v < 0) v = 0;
						if (v > 1.99999) v = 2;

						double v0;
						double v1;
						double v2;
						if (v == 0)
						{
							v0 = 0.0000001;
							v1 = 100000000;
							v2 = 100000000;
						}
						else if (v >= 0.95 && v <= 1.05)
						{
							v0 = 100000000;
							v1 = 0.0000001;
							v2 = 100000000;
						}
						else if (v == 2)
						{
							v0 = 100000000;
							v1 = 100000000;
							v2 = 0.0000001;
						}
						else if (v < 1)
						{
							v0 = v * 100;
							if (v0 < 0.0000001) v0 = 0.0000001;
							v1 = (1 - v) * 100;
							if (v1 < 0.0000001) v1 = 0.0000001;
							v2 = 100000000;
						}
						else
						{
							// The upper half splits between states 1 and 2. Example: value 1.3
							// gives v1 = 30 and v2 = 70.
							v = v - 1;
							v0 = 100000000;
							v1 = v * 100;
							if (v1 < 0.0000001) v1 = 0.0000001;
							v2 = (1 - v) * 100;
							if (v2 < 0.0000001) v2 = 0.0000001;
						}

						pV0 = v0;
						pV1 = v1;
						pV2 = v2;
						break;
					}

				case 8:
					// The ref outputs stay untouched here. Example: value 5 writes 0.
					setdoubleproperty(userparam, 1342177312u, -1 + value / 5);
					break;
			}
		}
	}
}
