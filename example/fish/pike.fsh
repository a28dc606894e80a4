! Northern pike, the lake's top predator.

/common_name  northern_pike
/morphometric_parameters  length_weight_a[-]=0.0035; length_weight_b[-]=3.1 ! from lake surveys
/feeding_options  model(0<w[g]<50)=planktivore; model(50<w[g]<5000)=piscivore
#include 'temp.dat' ! water temperature
/ecological_parameters  interference[-]=0.1; &
   zooplankton(0<w[g]<50,january-december)=0.8; benthos(0<w[g]<50,january-december)=0.2; &
   yellow_perch(50<w[g]<5000,may-september)=0.7; benthos(50<w[g]<5000,may-september)=0.3
/habitat_parameters  depth[m]=4; depth_equation[-]=1-0.1*x; temp_pref(0<w[g]<5000)=21
/spawning_period  march-april ! after ice-out
/lethality  lc50(northern_pike)[ug/l]=12.5
/metabolism  km(northern_pike,pcb)[1/d]=0.01 ! slow
