/*
 * Holds one depth band's spawn weights for figure types, read from an XML element, and draws a
 * type by weighted random choice. In moves mode a move figure is first drawn with chance move_p;
 * otherwise one draw over the summed weights selects a slot.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

public class st_figures
{
    public float height;
    public float move_p;
    //blocks
    public float[] p_types = new float[11];

    private float p_summ;

    public void Init(XmlElement node)
    {
        height = float.Parse(node.GetAttribute("height"), CultureInfo.InvariantCulture);
        move_p = float.Parse(node.GetAttribute("move_p"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.simple] = float.Parse(node.GetAttribute("simple"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.explosive] = float.Parse(node.GetAttribute("explosion"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.water] = float.Parse(node.GetAttribute("water"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.ice] = float.Parse(node.GetAttribute("ice"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.sand] = float.Parse(node.GetAttribute("sand"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.hole] = float.Parse(node.GetAttribute("hole"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.rocket] = float.Parse(node.GetAttribute("rockets"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.rocket2] = float.Parse(node.GetAttribute("rockets2"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.teleport] = float.Parse(node.GetAttribute("teleport"), CultureInfo.InvariantCulture);

        p_types[(int)Figure_Base.FigureType.coin] = float.Parse(node.GetAttribute("coin"), CultureInfo.InvariantCulture);

        // The total spans all slots, so the draw below scales to whatever the weights add up to.
        for (int i = 0; i < p_types.Length; i++)
            p_summ += p_types[i];
    }

    public Figure_Base.FigureType GetRandomType()
    {
        if (gui_select_game.m_inst.m_mode == Stage.GameMode.moves && Random.value < move_p)
        {
            return Figure_Base.FigureType.move;
        }

        // If the slots in index order hold 6, 2 and 2 (sum 10) and Random.value is 0.7, the target
        // is 7. The running totals are 6 and then 8, so the second slot's type is returned.
        float random_value = Random.value * p_summ;
        float current_val = 0f;
        for (int i = 0; i < p_types.Length; i++)
        {
            current_val += p_types[i];
            if (random_value <= current_val)
                return (Figure_Base.FigureType)i;
        }
        // Reached only if rounding leaves the target above the final running total.
        return Figure_Base.FigureType.simple;
    }
}
