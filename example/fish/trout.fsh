! Rainbow trout.
! Values are made up for the example.

/common_name  rainbow_trout ! name used in output
/compositional_parameters  lipid[%]=8.5; water[%]=75; &
   protein[%]=16 ! share of dry weight
/physiological_parameters  cmax(2)=0.3; log(k[l/kg])=3.2; respiration[1/d]=0.01*w
