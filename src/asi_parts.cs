using static lorvenor.asi;

// Library parts listed in asi.libasiobjs whose drawing and behaviour are not written yet.

// Electrical
public class asi_contact : asiobj { }
public class asi_coil : asiobj { }
public class Motor : asiobj { }
public class asi_inpu : asiobj { }
