/*
 * Describes one ship upgrade animation entry loaded from an XML element: part and ship ids, a
 * camera position, old and new part and effect ids, a maximum UV offset and an animation type.
 * initWithXml parses each attribute with int.Parse or float.Parse, so a missing or non-numeric
 * attribute throws. DeepClone builds a separate instance field by field.
 */
using System;
using System.Security;

    public class DataShipUpAni
    {
        public int partId { get; set; }
        public int shipId { get; set; }
        public int cmrPosition { get; set; }
       	public int oldPart { get; set; }
		public int newPart { get; set; }
		public int oldEfx { get; set; }
		public int newEfx { get; set; }
		public float uvOffsetMax { get; set; }
        public ShipUpAniInfo.ShipAniType aniType;
        private int tmpAniType { get; set; }
        public void initWithXml(SecurityElement child)
        {
            this.partId = int.Parse(child.Attribute("part_id"));
            this.shipId = int.Parse(child.Attribute("ship_id"));
            this.cmrPosition = int.Parse(child.Attribute("cmr_position"));
            this.oldPart = int.Parse(child.Attribute("old_part"));
            this.newPart = int.Parse(child.Attribute("new_part"));
            this.oldEfx = int.Parse(child.Attribute("old_efx"));
            this.newEfx = int.Parse(child.Attribute("new_efx"));
            this.uvOffsetMax = float.Parse(child.Attribute("uv_offset_max"));
            // The raw integer is kept in tmpAniType and then cast to ShipAniType. The cast does
            // not check range, so an undefined number yields an enum value with no named member.
            this.tmpAniType = int.Parse(child.Attribute("ani_type"));
            this.aniType = (ShipUpAniInfo.ShipAniType)this.tmpAniType;
        }

        public static DataShipUpAni DeepClone(DataShipUpAni srcData)
        {
            return new DataShipUpAni
            {
                partId = srcData.partId,
                shipId = srcData.shipId,
                cmrPosition = srcData.cmrPosition,
                oldPart = srcData.oldPart,
                newPart = srcData.newPart,
                oldEfx = srcData.oldEfx,
                newEfx = srcData.newEfx,
                uvOffsetMax = srcData.uvOffsetMax,
                tmpAniType = srcData.tmpAniType,
                aniType = srcData.aniType,

            };
        }

    }
